using UnityEngine;

public class Target_Move : MonoBehaviour
{
	public GameManger Game_Manger;

	private float Radius;
	private float Angle_Max;
	private float Phase;
	private float Speed;

	// Lays the group out each time the pool hands it out.
	void OnEnable ()
	{
		// A resume re-enables Game_Object while Stop is still true: the wave keeps its place.
		if (Game_Manger.Stop == true)
			return;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform target = transform.GetChild (i);
			target.gameObject.SetActive (true);
			if (Game_Manger.Target_Boss == true)
				target.GetComponent<SpriteRenderer> ().sprite = Game_Manger.Boss_Sprite [Game_Manger.Target_Number];
			else
				target.GetComponent<SpriteRenderer> ().sprite = Game_Manger.Monster_Sprite [Game_Manger.Target_Number];
		}

		// Each group of a wave takes the next layer out from the resting ball, and swings round
		// the planet only as far as the side walls (5 times the aspect ratio) allow.
		Radius = 2.15f + Game_Manger.Target_Layer_Number;
		Game_Manger.Target_Layer_Number++;
		Angle_Max = Mathf.Asin (Mathf.Min (1f, (Game_Manger.Screen_Ratio * 5 - 1) / Radius)) * Mathf.Rad2Deg;
		Phase = Random.Range (0f, 6.28f);
		Speed = 0.5f * Game_Manger.Target_Level;
		Update ();
	}

	void Update ()
	{
		Phase += Time.deltaTime * Speed;
		transform.localEulerAngles = new Vector3 (0, 0, Angle_Max * Mathf.Sin (Phase));
		transform.localPosition = transform.TransformDirection (Vector3.up * Radius);
	}

	// True once every target of the group is hidden.
	public bool Target_Object_Length ()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild (i).gameObject.activeSelf == true)
				return false;
		}
		return true;
	}

	// GameManger clears Target_Boss on the defeating hit; until then the boss stays in play.
	public void Target_Boss_Hit ()
	{
		if (Game_Manger.Target_Boss == false)
		{
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild (i).gameObject.SetActive (false);
		}
	}
}
