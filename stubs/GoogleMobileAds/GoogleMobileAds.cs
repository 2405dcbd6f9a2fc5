// Plain stand-in for the Google Mobile Ads Unity plugin: loads and shows nothing real, prints what the user would see.
// Loads complete at once; an ad unit id that is blank fails to load, and so does a shown interstitial.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>What the three ad kinds share: the common events and the loaded state.</summary>
	public abstract class AdBase
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		// Nothing here is clicked, so no ad ever leaves the application.
		public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		protected bool loaded;

		protected void Load(string adUnitId, string error = null)
		{
			error = error ?? (string.IsNullOrWhiteSpace(adUnitId) ? "Invalid ad unit id" : null);
			loaded = error == null;
			if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
		}

		public bool IsLoaded() { return loaded; }

		protected void Opening() { OnAdOpening?.Invoke(this, EventArgs.Empty); }
		protected void Closed() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
	}

	public class BannerView : AdBase
	{
		readonly string id;
		readonly AdPosition position;
		bool shown;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { id = adUnitId; this.position = position; }

		public void LoadAd(AdRequest request) { Load(id); }

		public void Show()
		{
			if (!loaded || shown) return;
			shown = true;
			Console.WriteLine("ad: banner at the " + position.ToString().ToLowerInvariant());
		}

		public void Hide()
		{
			if (!shown) return;
			shown = false;
			Console.WriteLine("ad: banner hidden");
		}
	}

	/// <summary>One use only, as the plugin's: once shown, it loads no other ad; a new one is made for that.</summary>
	public class InterstitialAd : AdBase
	{
		readonly string id;
		bool used;

		public InterstitialAd(string adUnitId) { id = adUnitId; }

		public void LoadAd(AdRequest request) { Load(id, used ? "An interstitial that was shown loads no other ad" : null); }

		public void Show()
		{
			if (!loaded) return;
			used = true;
			loaded = false;
			Console.WriteLine("ad: interstitial");
			Opening();
			Closed();
		}
	}

	public class RewardBasedVideoAd : AdBase
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId) { Load(adUnitId); }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("ad: reward video");
			Opening();
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
			Closed();
		}
	}
}
