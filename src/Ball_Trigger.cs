using System;
using UnityEngine;

public class Ball_Trigger : MonoBehaviour
{
	public GameManger Game_Manger;

	// Only the first trigger of a shot counts: the ball stops there, and a wall is a miss.
	void OnTriggerEnter2D (Collider2D other)
	{
		if (Game_Manger.Trigger_Number != 1)
			return;
		Game_Manger.Trigger_Number = 0;
		Game_Manger.Ball_Rigidbody.velocity = Vector2.zero;
		Game_Manger.Ball_Rigidbody.isKinematic = true;

		if (Array.IndexOf (Game_Manger.Wall_Transform, other.transform) >= 0)
			Game_Manger.StartCoroutine ("Over");
		else
			Game_Manger.Target_Hit (other.transform);
	}
}
