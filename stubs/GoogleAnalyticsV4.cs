// Stand-in for the Google Analytics plug-in: prints each event.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine ("Analytics: " + eventCategory + " " + eventAction + " " + value);
	}
}
