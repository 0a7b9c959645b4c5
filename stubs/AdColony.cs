// Stand-in for the AdColony SDK: a video is ready while online and is watched to the end,
// unless a test's own call sets Video_Ready or Video_Finished otherwise.
using System;
using UnityEngine;

public static class AdColony
{
	public delegate void V4VCResultDelegate (bool success, string name, int amount);

	public static V4VCResultDelegate OnV4VCResult;
	public static bool Video_Ready = true, Video_Finished = true;

	public static bool IsVideoAvailable (string zoneId)
	{
		return Video_Ready && Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowV4VC (bool popup, string zoneId)
	{
		Console.WriteLine ("AdColony: video " + zoneId);
		OnV4VCResult (Video_Finished, zoneId, 1);
	}
}
