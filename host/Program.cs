// The start: builds the scene on the data folder given (Application.persistentDataPath), then
// plays the commands read from standard input, one a line, until input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		Scene scene = Scene.Build (args.Length > 0 ? args [0] : ".");
		string line;
		while (!Application.Quit_Called && (line = Console.ReadLine ()) != null)
			scene.Command (line);
		Engine.Send ("OnDestroy");
	}
}
