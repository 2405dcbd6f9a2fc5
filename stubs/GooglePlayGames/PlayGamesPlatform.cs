// Plain stand-in for the Google Play Games plugin (PlayGamesPlatform) and Unity's Social API: a local player
// who signs in; scores and achievement progress are kept in memory while the program runs, and the
// leaderboard and achievements screens print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }

		/// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			return Instance;
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			callback(UnityEngine.Social.Keep(achievementId, null, steps));
		}

		public void ShowLeaderboardUI(string leaderboardId) { UnityEngine.Social.ShowBoards(leaderboardId); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				if (!authenticated) Console.WriteLine("signed in: Player");
				authenticated = true;
				callback(true);
			}
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, long> best = new Dictionary<string, long>();
		static readonly Dictionary<string, Achievement> progress = new Dictionary<string, Achievement>();

		class Achievement { public double percent; public int steps; }

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok && (!best.TryGetValue(board, out long old) || score > old)) best[board] = score;
			callback(ok);
		}

		public static void ReportProgress(string achievementId, double value, Action<bool> callback)
		{
			callback(Keep(achievementId, value, 0));
		}

		/// <summary>Steps add up (an incremental achievement); otherwise the percent is set.</summary>
		internal static bool Keep(string achievementId, double? percent, int steps)
		{
			if (!user.authenticated) return false;
			if (!progress.TryGetValue(achievementId, out Achievement a)) progress[achievementId] = a = new Achievement();
			a.steps += steps;
			a.percent = percent ?? a.percent;
			return true;
		}

		public static void ShowLeaderboardUI() { ShowBoards(null); }

		internal static void ShowBoards(string only)
		{
			if (!user.authenticated) return;
			if (only != null) Console.WriteLine("leaderboard " + only + ": " + (best.TryGetValue(only, out long s) ? "best " + s : "no score"));
			else if (best.Count == 0) Console.WriteLine("leaderboards: no scores");
			else foreach (var b in best) Console.WriteLine("leaderboard " + b.Key + ": best " + b.Value);
		}

		public static void ShowAchievementsUI()
		{
			if (!user.authenticated) return;
			if (progress.Count == 0) Console.WriteLine("achievements: none");
			foreach (var a in progress) Console.WriteLine("achievements: " + a.Key + " " + a.Value.percent + "%" + (a.Value.steps > 0 ? " (steps " + a.Value.steps + ")" : ""));
		}
	}
}
