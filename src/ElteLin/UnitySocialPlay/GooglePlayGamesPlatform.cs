/*
 * Social play backend that activates Google Play Games as Unity's Social implementation and routes
 * sign-in, scores, achievements and leaderboard screens through it. Each sign-in result is
 * recorded in an AutoAuthenticate flag: a failure blocks automatic sign-in and a success clears
 * the block. Report calls discard their results through one empty callback.
 */
using GooglePlayGames;
using System;
using UnityEngine;

namespace ElteLin.UnitySocialPlay
{
	public class GooglePlayGamesPlatform : SocialPlayPlatform
	{
		private const string Key = "GooglePlayGames";

		private const float AchievementUnlocked = 100f;

		private AutoAuthenticate autoAuthenticate;

		private Action<bool> emptyHandler = delegate(bool success)
		{
		};

		public GooglePlayGamesPlatform()
		{
			PlayGamesPlatform.Activate();
			this.autoAuthenticate = new AutoAuthenticate(this);
		}

		public string PlatformKey()
		{
			return Key;
		}

		public void Authenticate()
		{
			this.Authenticate(delegate(bool success)
			{
			});
		}

		/// <summary>
		/// When already signed in, resultAction runs at once with true and no sign-in is attempted.
		/// Otherwise it runs after the block flag has been updated.
		/// </summary>
		public void Authenticate(Action<bool> resultAction)
		{
			if (this.IsAuthenticated())
			{
				resultAction(true);
			}
			else
			{
				Social.localUser.Authenticate(delegate(bool success)
				{
					this.OnAuthenticationComplete(success);
					resultAction(success);
				});
			}
		}

		private void OnAuthenticationComplete(bool success)
		{
			if (success)
			{
				this.autoAuthenticate.Unblock();
			}
			else
			{
				this.autoAuthenticate.Block();
			}
		}

		public bool IsAuthenticated()
		{
			return Social.localUser.authenticated;
		}

		public void ReportScoreToLeaderboard(string leaderboardId, long score)
		{
			Social.ReportScore(score, leaderboardId, this.emptyHandler);
		}

		public void UnlockAchievement(string achievementId)
		{
			// Reporting 100 percent progress unlocks the achievement.
			Social.ReportProgress(achievementId, AchievementUnlocked, this.emptyHandler);
		}

		public void IncrementAchievement(string achievementId, int totalToUnlock, int totalValueAchieved, int stepsToIncrement)
		{
			PlayGamesPlatform.Instance.IncrementAchievement(achievementId, stepsToIncrement, this.emptyHandler);
		}

		public void ShowLeaderboards(string boardID)
		{
			// A null or empty id opens the list of all leaderboards.
			if (boardID == null || boardID == string.Empty)
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI(boardID);
			}
		}

		public void ShowAchievements()
		{
			Social.ShowAchievementsUI();
		}
	}
}
