// The start: does the host's part of Unity for this game. Build creates the objects the scene
// would hold, wires every public field and sets the launch screen; Command plays one typed command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CompleteProject;
using UnityEngine;

public class Scene
{
	public GameManger Game;
	/// <summary>
	/// Every panel Build makes, by name, so Show can list the open ones; a repeated name would
	/// replace the earlier entry.
	/// </summary>
	Dictionary<string, GameObject> Panels = new Dictionary<string, GameObject> ();
	/// <summary>
	/// Counts buttons across all panels, so each gets its own grid spot even where names such as
	/// Yes, No and Close repeat.
	/// </summary>
	int Button_Count;

	/// <summary>
	/// Call once before any Command. After Engine.Reset the loop is unloaded, so the components
	/// added below get no Awake or OnEnable while GameManger's fields are unset; Engine.Load then
	/// wakes every active one, and the zero-length frame runs each Start and a first Update.
	/// </summary>
	public static Scene Build (string data_Dir)
	{
		// Reset also drops the cached PlayerPrefs, so they are read afresh from the new folder.
		Engine.Reset ();
		Directory.CreateDirectory (data_Dir);
		Application.persistentDataPath = data_Dir;
		Scene scene = new Scene ();
		GameManger game = scene.Game = Make ("GameManger", null).AddComponent<GameManger> ();

		// The UI: a second camera far from the game, so that the ball never meets a button.
		game.SubCamera = Make ("SubCamera", null, 1000, 0, -10).AddComponent<Camera> ();
		Transform ui = game.My_ADS_Scale_Transform = Make ("UI", null, 1000, 0).transform;
		// About 0.0012 world units per UI unit: the 25 button spots span local x -360 to 360 and y
		// 700 to -100.
		ui.localScale = Vector3.one * 0.001199041f;
		// Catches clicks that miss every button: at z 5 it lies behind them, as Physics2D.Raycast
		// prefers the lowest z; 4000 units come to about 4.8 world units.
		Make ("Touch", ui, 0, 0, 5).AddComponent<BoxCollider2D> ().size = new Vector2 (4000, 4000);

		GameObject start = game.Start_Object = scene.Panel ("Start_Object", ui, true);
		scene.Button ("Start", start);
		scene.Button ("Aid", start);
		game.Sound_UI = scene.Button ("Sound", start).AddComponent<UISprite> ();
		foreach (string name in new[] { "Rank", "Achievement", "Evaluation", "Facebook", "NoADS", "Restore" })
			scene.Button (name, start);
		game.Last_Score_Text = Label ("Last_Score", start, 1);
		game.Aid_Object = scene.Panel ("Aid_Object", ui, false);

		GameObject main = game.Main_Object = scene.Panel ("Main_Object", ui, false);
		scene.Button ("Stop", main);
		game.Score_Text = Label ("Score", main, 1);
		game.Score_Alpha_Tween = Tween<TweenAlpha> (game.Score_Text.gameObject, 0.3f);
		game.Score_Alpha_Tween.from = 0.5f;
		game.Best_Text = new[] { Label ("Best", start, 1), Label ("Best_Game", main, 1) };
		game.Alert_Alpha_Tween = Fade_In (Label ("Alert", main, 0, "New best"));
		game.Perferct_Text = new[] { Label ("Perferct", main, 0), Label ("Perferct_Score", main, 0) };
		game.Perferct_Alpha_Tween = new[] { Fade_In (game.Perferct_Text [0]), Fade_In (game.Perferct_Text [1]) };
		game.Life_UI = new[] { Make ("Life", main).AddComponent<UISprite> () };

		GameObject stop = game.Stop_Object = scene.Panel ("Stop_Object", ui, false);
		scene.Button ("Resume", stop);
		scene.Button ("Back", stop);
		game.Black_Object = scene.Panel ("Black_Object", ui, false);
		GameObject exit = game.Exit_Object = scene.Panel ("Exit_Object", ui, false);
		scene.Button ("Yes", exit);
		scene.Button ("No", exit);
		game.Exit_UI = Make ("Exit", exit).AddComponent<UISprite> ();
		GameObject no_ADS = game.NoADS_Object = scene.Panel ("NoADS_Object", ui, false);
		scene.Button ("Yes", no_ADS);
		scene.Button ("No", no_ADS);
		game.Network_Object = scene.Panel ("Network_Object", ui, false);
		game.Network_UI = Make ("Network", game.Network_Object).AddComponent<UISprite> ();
		game.Network_UI.spriteName = "Error";

		GameObject evaluation = game.Evaluation_Object = scene.Panel ("Evaluation_Object", ui, false);
		game.Evaluation_Position_Tween = Tween<TweenPosition> (evaluation, 0.3f);
		game.Evaluation_Alpha_Tween = Tween<TweenAlpha> (evaluation, 0.3f);
		game.Evaluation_UI = new UISprite[6];
		// i 0 to 4 gives Rate1 to Rate5 and i 5 gives plain Rate; each is a button as well as a
		// sprite.
		for (int i = 0; i < 6; i++)
			game.Evaluation_UI [i] = scene.Button (i < 5 ? "Rate" + (i + 1) : "Rate", evaluation).AddComponent<UISprite> ();
		scene.Button ("Close", evaluation);
		game.Evaluation_Thanks_Object = scene.Panel ("Evaluation_Thanks_Object", ui, false);
		scene.Button ("Close", game.Evaluation_Thanks_Object);

		// The in-house banner lies in front of the other buttons; GameManger sizes and places it.
		GameObject my_ADS = game.My_ADS_Object = scene.Panel ("My_ADS_Object", ui, false);
		// Local z -1 scales to about -0.0012, nearer the camera than the buttons at 0, so the
		// lowest-z rule picks the banner where it covers them.
		my_ADS.transform.localPosition = Vector3.back;
		GameObject banner = Make ("My_ADS", my_ADS);
		banner.AddComponent<TweenScale> ().enabled = false;
		game.My_ADS_UI = banner.AddComponent<UITexture> ();
		game.My_ADS_Collider = banner.AddComponent<BoxCollider2D> ();
		game.My_ADS_Close_Transform = scene.Button ("Close", my_ADS).transform;

		GameObject effect_Start = Make ("Effect_Start", ui);
		game.Effect_Start_Scale_Tween = Tween<TweenScale> (effect_Start, 0.8f);
		game.Effect_Start_Alpha_Tween = Tween<TweenAlpha> (effect_Start, 0.8f);

		// The game: the planet at the centre, the aim pivot on it with the ball 2.15 out.
		game.Camera_Position_Tween = Tween<TweenPosition> (Make ("Main_Camera", null, 0, 0, -10), 0.2f);
		game.Planet_Object = Make ("Planet", null);
		game.Planet_Position_Tween = Tween<TweenPosition> (game.Planet_Object, 1f);
		game.Planet_Scale_Tween = Tween<TweenScale> (game.Planet_Object, 1f);
		GameObject pivot = Make ("Ball_Pivot", null);
		// Turns the pivot through 360 degrees every 10 seconds, looping; it is the only tween
		// enabled at build.
		game.Ball_Rotation_Tween = Tween<TweenRotation> (pivot, 10f);
		game.Ball_Rotation_Tween.to.z = 360f;
		game.Ball_Rotation_Tween.style = UITweener.Style.Loop;
		game.Ball_Rotation_Tween.enabled = true;
		game.Direction_Transform = Make ("Direction", pivot.transform).transform;
		// Swings -60 to 60 and back, 1.5 seconds each way, on top of the pivot's turn;
		// Transform.Angle sums both for Aim and Show.
		game.Direction_Rotation_Tween = Tween<TweenRotation> (game.Direction_Transform.gameObject, 1.5f);
		game.Direction_Rotation_Tween.from.z = -60f;
		game.Direction_Rotation_Tween.to.z = 60f;
		game.Direction_Rotation_Tween.style = UITweener.Style.PingPong;
		game.Ball_Object = Make ("Ball", game.Direction_Transform, 0, 2.15f);
		game.Ball_Transform = game.Ball_Object.transform;
		// New bodies are kinematic in this engine, so the ball rests on the aim until the game
		// clears isKinematic.
		game.Ball_Rigidbody = game.Ball_Object.AddComponent<Rigidbody2D> ();
		game.Ball_Object.AddComponent<BoxCollider2D> ().size = Vector2.one * 0.3f;
		game.Ball_Object.AddComponent<Ball_Trigger> ().Game_Manger = game;
		game.Trail_Object = Make ("Trail", game.Ball_Transform);
		game.Trail_Object.SetActive (false);
		GameObject effect_Ball = Make ("Effect_Ball", game.Ball_Transform);
		game.Effect_Ball_Scale_Tween = Tween<TweenScale> (effect_Ball, 0.3f);
		game.Effect_Ball_Alpha_Tween = Tween<TweenAlpha> (effect_Ball, 0.3f);

		// Walls: the two sides, which GameManger places, and the top.
		game.Wall_Transform = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject wall = Make ("Wall", null, 0, i < 2 ? 0 : 10);
			wall.AddComponent<BoxCollider2D> ().size = i < 2 ? new Vector2 (1, 40) : new Vector2 (40, 1);
			game.Wall_Transform [i] = wall.transform;
		}

		// The targets: the pool's group, with one target, and blank placeholder sprites.
		game.Game_Object = Make ("Game", null);
		game.Game_Object.SetActive (false);
		game.Target_Object = Make ("Target_Group", null);
		// The pool's template stays inactive, so its OnEnable does not run at build; copies keep
		// this Game_Manger reference, since copying a component copies its fields.
		game.Target_Object.SetActive (false);
		game.Target_Object.AddComponent<Target_Move> ().Game_Manger = game;
		GameObject target = Make ("Target", game.Target_Object.transform);
		target.AddComponent<SpriteRenderer> ();
		// At unit scale a 1.2 target and the 0.3 ball overlap once their centres are within 0.75
		// on both axes.
		target.AddComponent<BoxCollider2D> ().size = Vector2.one * 1.2f;
		game.Boss_Sprite = new[] { new Sprite { name = "Boss_1" }, new Sprite { name = "Boss_2" } };
		game.Monster_Sprite = new[] { new Sprite { name = "Monster_1" }, new Sprite { name = "Monster_2" }, new Sprite { name = "Monster_3" } };

		GameObject effects = Make ("Effects", null);
		game.particle_System = new[] { effects.AddComponent<ParticleSystem> (), effects.AddComponent<ParticleSystem> (), effects.AddComponent<ParticleSystem> () };
		game.Particle_Color = new[] { new Color (1, 0.3f, 0.3f), new Color (0.3f, 1, 0.3f), new Color (0.3f, 0.3f, 1) };
		game.Audio_Play = new AudioSource[4];
		for (int i = 0; i < 4; i++)
			game.Audio_Play [i] = effects.AddComponent<AudioSource> ();
		game.Game_Curve = new AnimationCurve ();
		game.ADS = Make ("ADS", null).AddComponent<UnityAdsDemoRobust> ();
		game.ADS.ADSMgr.zoneString_Android = "rewarded_zone";
		game.InApp = Make ("InApp", null).AddComponent<Purchaser> ();
		game.googleAnalytics = Make ("Analytics", null).AddComponent<GoogleAnalyticsV4> ();

		Engine.Load ();
		Engine.Frame (0);
		return scene;
	}

	static GameObject Make (string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject made = new GameObject (name);
		made.transform.parent = parent;
		made.transform.localPosition = new Vector3 (x, y, z);
		return made;
	}

	static GameObject Make (string name, GameObject parent)
	{
		return Make (name, parent?.transform);
	}

	static T Tween<T> (GameObject on, float duration) where T : UITweener, new()
	{
		T tween = on.AddComponent<T> ();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	/// <summary>
	/// Show skips a widget at alpha exactly 0, so a label made with alpha 0 stays out of it until a
	/// tween raises it.
	/// </summary>
	static UILabel Label (string name, GameObject parent, float alpha, string text = "")
	{
		UILabel label = Make (name, parent).AddComponent<UILabel> ();
		label.alpha = alpha;
		label.text = text;
		return label;
	}

	/// <summary>
	/// A 0.3-second fade from 0 to the default 1; the label's alpha changes only once the tween
	/// samples.
	/// </summary>
	static TweenAlpha Fade_In (UILabel label)
	{
		TweenAlpha tween = Tween<TweenAlpha> (label.gameObject, 0.3f);
		tween.from = 0;
		return tween;
	}

	GameObject Panel (string name, Transform ui, bool active)
	{
		GameObject panel = Make (name, ui);
		panel.SetActive (active);
		Panels [name] = panel;
		return panel;
	}

	// Each button has a spot of its own on a grid of 5 columns.
	GameObject Button (string name, GameObject panel)
	{
		// Column is the count mod 5, row the count over 5: count 7 gives (0, 500); spots 180
		// across and 200 down exceed the 120-unit collider, so none overlap.
		GameObject button = Make (name, panel.transform, -360 + Button_Count % 5 * 180, 700 - Button_Count / 5 * 200);
		Button_Count++;
		button.AddComponent<BoxCollider2D> ().size = new Vector2 (120, 120);
		button.AddComponent<TweenScale> ().enabled = false;
		return button;
	}

	/// <summary>
	/// The first word picks the command, the second is its argument and the rest are ignored; a
	/// line of spaces does nothing.
	/// </summary>
	public void Command (string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words [1] : null;
		switch (words.Length == 0 ? string.Empty : words [0])
		{
			case "click":
				// The release runs only if the press found a collider; each takes one frame, so
				// the game sees down and up in successive frames.
				if (Press (argument))
					Release (argument);
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, wait
				// 0.01 runs 1; the loop stops once the game quits.
				for (int i = (int)Math.Round (float.Parse (argument, CultureInfo.InvariantCulture) * 60); i > 0 && !Application.Quit_Called; i--)
					Frame ();
				break;
			case "aim":
				Aim (argument == null ? 0 : float.Parse (argument, CultureInfo.InvariantCulture));
				break;
			case "back":
				Input.Escape_Held = true;
				Frame ();
				Input.Escape_Held = false;
				Frame ();
				break;
			case "focus":
				Engine.Send ("OnApplicationFocus", argument == "on");
				break;
			case "online":
				// Sets only the reachability the game, ads and sign-in read, with no frame run;
				// any word but on means offline.
				Application.internetReachability = argument == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case "show":
				Show ();
				break;
			case "":
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				break;
		}
	}

	static void Frame ()
	{
		Engine.Frame (1f / 60f);
	}

	public bool Press (string name)
	{
		return Point (name, true);
	}

	public bool Release (string name)
	{
		return Point (name, false);
	}

	// Presses or releases the mouse over the middle of the active collider of that name.
	bool Point (string name, bool down)
	{
		// Among active colliders of that name the lowest z wins, as in Physics2D.Raycast, so a
		// shared name such as Close picks the one whose panel is shown; ties keep the first
		// registered.
		Collider2D found = null;
		foreach (Collider2D collider in Engine.Colliders)
			if (collider.name == name && collider.Active && (found == null || collider.transform.position.z < found.transform.position.z))
				found = collider;
		if (found == null)
		{
			Console.WriteLine ("no " + name + " to click");
			return false;
		}
		// Inverts Camera.ScreenToWorldPoint: with orthographicSize 1 at 720x1280, the Start button
		// at offset (-0.43, 0.84) from the UI camera becomes about (84, 1177) pixels.
		Camera camera = Game.SubCamera;
		float height = camera.orthographicSize * 2;
		Vector3 offset = found.transform.position - camera.transform.position;
		Input.mousePosition = new Vector3 ((offset.x / height / Screen.width * Screen.height + 0.5f) * Screen.width, (offset.y / height + 0.5f) * Screen.height);
		Input.Mouse_Down = down;
		Input.Mouse_Up = !down;
		Frame ();
		Input.Mouse_Down = Input.Mouse_Up = false;
		return true;
	}

	// Bearings in degrees from the aim's pivot, counterclockwise from straight up.
	float Bearing (Vector3 position)
	{
		// Straight up gives 0 and an offset to the left, (-1, 0), gives 90, the same sign as
		// Transform.Angle's rotation about z.
		Vector3 offset = position - Game.Direction_Transform.position;
		return -Mathf.Atan2 (offset.x, offset.y) * Mathf.Rad2Deg;
	}

	static float Turn (float degrees)
	{
		// Wraps into [-180, 180); 540 is added because C# % keeps the dividend's sign: 370 gives
		// 10, -190 gives 170, 180 gives -180.
		return ((degrees % 360) + 540) % 360 - 180;
	}

	// The targets the ball can meet; the innermost comes first.
	List<Transform> Targets ()
	{
		// Only active targets count, so there are none while Game_Object is inactive; the sort is
		// by distance from the world origin.
		List<Transform> targets = new List<Transform> ();
		foreach (Transform group in Game.Game_Object.transform.Children)
			foreach (Transform target in group.Children)
				if (target.gameObject.activeInHierarchy)
					targets.Add (target);
		targets.Sort ((a, b) => Vector3.Distance (a.position, Vector3.zero).CompareTo (Vector3.Distance (b.position, Vector3.zero)));
		return targets;
	}

	// Runs frames until the turning aim points that many degrees past the innermost target.
	void Aim (float degrees)
	{
		float last = 0;
		// At most 1800 frames, 30 seconds at time scale 1; the header's Frame also runs after
		// skipped passes, so time moves on while nothing can be aimed at.
		for (int i = 0; i < 60 * 30; i++, Frame ())
		{
			List<Transform> targets = Targets ();
			if (targets.Count == 0 || !Game.Direction_Rotation_Tween.enabled)
				continue;
			// Pivot turn plus swing, less the target's bearing and the wanted offset, wrapped: aim
			// 100, bearing 95 and degrees 5 give 0.
			float difference = Turn (Game.Direction_Transform.Angle - Bearing (targets [0].position) - degrees);
			// Fires when the next frame would point farther off.
			if (i > 0 && Math.Abs (difference) < 3 && Math.Abs (difference) <= Math.Abs (2 * difference - last))
				return;
			// Kept for the next pass: with last 2.5 and a new difference of 0.4, 2 × 0.4 − 2.5
			// predicts −1.7, so the check returns at 0.4.
			last = difference;
		}
		Console.WriteLine ("aim: no target");
	}

	void Show ()
	{
		List<string> open = new List<string> ();
		foreach (KeyValuePair<string, GameObject> panel in Panels)
			if (panel.Value.activeSelf)
				open.Add (panel.Key);
		Console.WriteLine ("panels: " + string.Join (" ", open));
		foreach (MonoBehaviour behaviour in Engine.Behaviours)
		{
			// Behaviours come in the order they were added; widgets at alpha exactly 0 and
			// anything inactive in the hierarchy are skipped, and other kinds print nothing.
			if (!behaviour.gameObject.activeInHierarchy || (behaviour as UIWidget)?.alpha == 0)
				continue;
			if (behaviour is UILabel label)
				Console.WriteLine ("label " + label.name + ": " + label.text);
			else if (behaviour is UISprite sprite)
				Console.WriteLine ("sprite " + sprite.name + ": " + sprite.spriteName);
			else if (behaviour is UITexture texture)
				Console.WriteLine ("banner " + texture.width + "x" + texture.height);
		}
		Console.WriteLine ("aim: " + Turn (Game.Direction_Transform.Angle).ToString ("0.0", CultureInfo.InvariantCulture));
		foreach (Transform target in Targets ())
			Console.WriteLine ("target: " + Bearing (target.position).ToString ("0.0", CultureInfo.InvariantCulture) + " " + target.GetComponent<SpriteRenderer> ().sprite.name);
		// Hidden when the ball or a parent is inactive; else resting while kinematic, flying while
		// not.
		if (!Game.Ball_Object.activeInHierarchy)
			Console.WriteLine ("ball: hidden");
		else
			Console.WriteLine ("ball: " + (Game.Ball_Rigidbody.isKinematic ? "resting" : "flying"));
	}
}
