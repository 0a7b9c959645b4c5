// Stand-in for Google Play Games: sign-in succeeds while online; scores and achievements are
// recorded only while signed in, and the leaderboard and achievements screens print them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		/// <summary>
		/// Nothing here reads DebugLogEnabled; on the real platform it turns the plug-in's debug
		/// logging on.
		/// </summary>
		public static bool DebugLogEnabled;
		Dictionary<string, long> Scores = new Dictionary<string, long> ();
		List<string> Achievements = new List<string> ();

		public static void Activate ()
		{
			Social.Active = new PlayGamesPlatform ();
		}

		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated { get; private set; }

		public void Authenticate (Action<bool> callback)
		{
			authenticated = Application.internetReachability != NetworkReachability.NotReachable;
			Console.WriteLine ("Play Games: sign-in " + (authenticated ? "succeeded" : "failed"));
			callback (authenticated);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (authenticated)
				Scores [board] = Math.Max (score, Scores.GetValueOrDefault (board));
			callback (authenticated);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			if (authenticated && !Achievements.Contains (achievementID))
				Achievements.Add (achievementID);
			callback (authenticated);
		}

		public void ShowLeaderboardUI ()
		{
			foreach (KeyValuePair<string, long> score in Scores)
				Console.WriteLine ("Play Games leaderboard: " + score.Key + " " + score.Value);
		}

		public void ShowAchievementsUI ()
		{
			Console.WriteLine ("Play Games achievements: " + string.Join (" ", Achievements));
		}
	}
}
