// Stand-in for the NGUI widgets and tweens the game uses: a tween advances each frame by the
// scaled time and samples its value into its own transform or widget; a Once tween stops itself
// at its end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve ();
	public float duration = 1f;
	public float delay;
	float Factor;
	float Waited;

	public void ResetToBeginning ()
	{
		Factor = 0;
		Waited = 0;
		Sample (animationCurve.Evaluate (0));
	}

	public void Play ()
	{
		enabled = true;
	}

	protected void Update ()
	{
		Waited += Time.deltaTime;
		if (Waited < delay)
			return;
		// Advances by Time.deltaTime, which the time scale affects; NGUI's UITweener has
		// ignoreTimeScale on by default and then runs on real time.
		Factor += duration > 0 ? Time.deltaTime / duration : 1;
		if (style == Style.Once && Factor >= 1)
		{
			Factor = 1;
			enabled = false;
		}
		float f = style == Style.Loop ? Factor % 1 : Factor % 2;
		Sample (animationCurve.Evaluate (f > 1 ? 2 - f : f));
	}

	protected abstract void Sample (float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample (float factor)
	{
		transform.localPosition = Vector3.Lerp (from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void Sample (float factor)
	{
		transform.localEulerAngles = Vector3.Lerp (from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample (float factor)
	{
		transform.localScale = Vector3.Lerp (from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample (float factor)
	{
		UIWidget widget = GetComponent<UIWidget> ();
		if (widget != null)
			widget.alpha = from + (to - from) * factor;
	}
}

public class UIWidget : MonoBehaviour
{
	public int width = 100, height = 100;
	public float alpha = 1f;

	public Vector2 localSize
	{
		get { return new Vector2 (width, height); }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public void MakePixelPerfect ()
	{
		if (mainTexture != null)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}
