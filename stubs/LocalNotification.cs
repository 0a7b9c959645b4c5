// Stand-in for the local notification plug-in: prints the notification it schedules.
using System;
using UnityEngine;

public static class LocalNotification
{
	public enum NotificationExecuteMode { Inexact }

	public static void SendNotification (int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
	{
		Console.WriteLine ("Notification " + id + " in " + delay + " s");
	}
}
