/*
 * Declares a single interface of nine members, so any class implementing it must supply every one
 * of them.
 */
using System;

namespace ElteLin.UnitySocialPlay
{
	/// <summary>
	/// A social play service (sign-in, leaderboards, achievements) behind SocialPlay.
	/// </summary>
	public interface SocialPlayPlatform
	{
		string PlatformKey();

		void Authenticate();

		/// <summary>
		/// Unlike the overload without parameters, this one hands the sign-in outcome to the caller
		/// as a bool.
		/// </summary>
		void Authenticate(Action<bool> resultAction);

		bool IsAuthenticated();

		void ReportScoreToLeaderboard(string leaderboardId, long score);

		void UnlockAchievement(string achievementId);

		void IncrementAchievement(string achievementId, int totalToUnlock, int totalValueAchieved, int stepsToIncrement);

		void ShowLeaderboards(string boardID);

		void ShowAchievements();
	}
}
