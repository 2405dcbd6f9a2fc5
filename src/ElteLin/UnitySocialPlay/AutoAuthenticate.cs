/*
 * Keeps a per-platform flag in PlayerPrefs that blocks automatic sign-in. The key embeds the
 * platform's key, and an unset flag counts as not blocked.
 */
using UnityEngine;

namespace ElteLin.UnitySocialPlay
{
	public class AutoAuthenticate
	{
		private const string PlayerPrefFormat = "SocialPlay.AutoAuthenticateBlocked.{0}";

		private readonly SocialPlayPlatform platform;

		public AutoAuthenticate(SocialPlayPlatform platform)
		{
			this.platform = platform;
		}

		/// <summary>
		/// True unless Block was called more recently than Unblock.
		/// </summary>
		public bool IsAvailable()
		{
			return !BoolPlayerPrefs.Get(this.GetPlayerPref(), false);
		}

		public void Block()
		{
			BoolPlayerPrefs.Set(this.GetPlayerPref(), true);
		}

		public void Unblock()
		{
			BoolPlayerPrefs.Set(this.GetPlayerPref(), false);
		}

		private string GetPlayerPref()
		{
			return string.Format(PlayerPrefFormat, this.platform.PlatformKey());
		}
	}
}
