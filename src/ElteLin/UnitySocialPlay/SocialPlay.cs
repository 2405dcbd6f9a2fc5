/*
 * Wraps a social-play platform behind one singleton that lasts across scene loads. The static
 * constructor builds the GameObject and adds this component, whose Awake creates a
 * GooglePlayGamesPlatform and signs in silently when AutoAuthenticate allows it. Reporting scores
 * and unlocking or incrementing achievements does nothing unless the player is already signed in;
 * otherwise the call goes to the platform and raises the matching event. Showing leaderboards or
 * achievements first asks the platform to authenticate and acts only on success.
 */
using UnityEngine;

namespace ElteLin.UnitySocialPlay
{
	public class SocialPlay : MonoBehaviour
	{
		public delegate void AchievementIncrementedEventHandler (string achievementId, int stepsToIncrement);

		public delegate void AchievementUnlockedEventHandler (string achievementId);

		public delegate void AchievementsShownEventHandler ();

		public delegate void AuthenticationFailureEventHandler ();

		public delegate void AuthenticationSuccessEventHandler ();

		public delegate void LeaderboardsShownEventHandler ();

		public delegate void ScoreReportedEventHandler (string leaderboardId, long score);

		public static SocialPlay instance;

		private SocialPlayPlatform platform;
		private AutoAuthenticate autoAuthenticate;

		/// <summary>
		/// Each event starts with an empty delegate, so raising it needs no null check even with no
		/// subscribers.
		/// </summary>
		public event AchievementIncrementedEventHandler AchievementIncremented = delegate(string achievementId, int stepsToIncrement) {
		};

		public event AchievementsShownEventHandler AchievementsShown = delegate() {
		};

		public event AchievementUnlockedEventHandler AchievementUnlocked = delegate(string achievementId) {
		};

		public event AuthenticationFailureEventHandler AuthenticationFailure = delegate() {
		};

		public event AuthenticationSuccessEventHandler AuthenticationSuccess = delegate() {
		};

		public event LeaderboardsShownEventHandler LeaderboardsShown = delegate() {
		};

		public event ScoreReportedEventHandler ScoreReported = delegate(string leaderboardId, long score) {
		};

		/// <summary>
		/// Runs once, on first access to the type, so reading SocialPlay.instance is enough to
		/// create the object.
		/// </summary>
		static SocialPlay ()
		{
			// Create a game object and attach the SocialPlay script
			GameObject socialPlayGameObject = new GameObject ("SocialPlay");
			DontDestroyOnLoad (socialPlayGameObject);

			instance = socialPlayGameObject.AddComponent<SocialPlay> ();
		}

		void Awake ()
		{
			platform = new GooglePlayGamesPlatform ();
			autoAuthenticate = new AutoAuthenticate (platform);

			AuthenticateAutomatically ();
		}

		private void AuthenticateAutomatically ()
		{
			if (autoAuthenticate.IsAvailable ()) {
				platform.Authenticate ();
			}
		}

		public void Authenticate ()
		{
			platform.Authenticate (AuthenticateComplete);
		}

		private void AuthenticateComplete (bool success)
		{
			if (success) {
				AuthenticationSuccess ();
			} else {
				AuthenticationFailure ();
			}
		}

		public bool IsAuthenticated ()
		{
			return platform.IsAuthenticated ();
		}

		public void ReportScoreToLeaderboard (string leaderboardId, long score)
		{
			if (!IsAuthenticated ()) {
				return;
			}

			platform.ReportScoreToLeaderboard (leaderboardId, score);
			ScoreReported (leaderboardId, score);
		}

		public void UnlockAchievement (string achievementId)
		{
			if (!IsAuthenticated ()) {
				return;
			}

			platform.UnlockAchievement (achievementId);
			AchievementUnlocked (achievementId);
		}

		public void IncrementAchievement (string achievementId, int totalToUnlock, int totalValueAchieved, int stepsToIncrement)
		{
			if (!IsAuthenticated ()) {
				return;
			}

			platform.IncrementAchievement (achievementId, totalToUnlock, totalValueAchieved, stepsToIncrement);
			AchievementIncremented (achievementId, stepsToIncrement);

			// When the total reached meets the target, for example 10 of 10, the achievement is
			// also unlocked, which raises AchievementUnlocked after AchievementIncremented.
			if (totalValueAchieved >= totalToUnlock) {
				UnlockAchievement (achievementId);
			}
		}

		public void ShowLeaderboards (string boardID)
		{
			// This authenticates even if the player is already signed in, and the event fires
			// before the platform UI opens.
			platform.Authenticate ((bool success) => {
				if (success) {
					LeaderboardsShown ();
					platform.ShowLeaderboards (boardID);
				}
			});
		}

		public void ShowAchievements ()
		{
			platform.Authenticate ((bool success) => {
				if (success) {
					AchievementsShown ();
					platform.ShowAchievements ();
				}
			});
		}
	}
}
