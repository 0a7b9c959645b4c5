// Stand-in for the Chartboost ad SDK: prints the interstitial it is asked for; no view ever stays
// visible, so the interstitial closes at once.
using System;

namespace ChartboostSDK
{
	public enum CBLocation { HomeScreen }

	public static class Chartboost
	{
		public static void showInterstitial (CBLocation location)
		{
			Console.WriteLine ("Chartboost: interstitial at " + location);
		}

		public static bool isAnyViewVisible ()
		{
			return false;
		}
	}
}
