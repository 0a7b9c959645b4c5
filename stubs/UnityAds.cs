// Stand-in for the Unity Ads SDK: a video is ready while online and is watched to the end,
// unless a test's own call sets Video_Ready or Video_Finished otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool Video_Ready = true, Video_Finished = true;

		public static bool isReady (string zoneId)
		{
			return Video_Ready && Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static void Show (string zoneId, ShowOptions options)
		{
			Console.WriteLine ("Unity Ads: video " + zoneId);
			options.resultCallback (Video_Finished ? ShowResult.Finished : ShowResult.Skipped);
		}
	}
}
