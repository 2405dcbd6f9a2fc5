/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video APIs behind the
 * BaseAdsPlugin overrides. Each load method builds its ad object once, subscribes the callbacks
 * that forward ad events to the inherited onBannerEvent, onInterstitialEvent and onRewardEvent
 * delegates, then requests an ad. A failed load schedules the same load again after 3 seconds, and
 * a closed interstitial or reward video triggers a reload. Show methods do nothing until the SDK
 * or the bannerLoaded flag reports an ad ready.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobAds : BaseAdsPlugin {

	private BannerView bannerView;
	public InterstitialAd interstitial;
	public RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// Set only by HandleAdLoaded and never cleared, so the banner counts as ready from the first
	/// successful load onward.
	/// </summary>
	bool bannerLoaded = false;
	public static AdmobAds instance;
	/// <summary>
	/// Runs before the first use of AdmobAds and needs Ads.instance to exist already. It creates an
	/// "admob" GameObject under Ads' object so that Invoke retries have a live MonoBehaviour to run
	/// on.
	/// </summary>
	static AdmobAds()
	{
		GameObject adsRoot = new GameObject("admob");
		adsRoot.transform.parent = Ads.instance.gameObject.transform;
		instance = adsRoot.AddComponent<AdmobAds>();
	}
	public override void showInterstitial() {
		if(interstitial != null && interstitial.IsLoaded())
		{
			interstitial.Show();
		}
	}
	/// <summary>
	/// Becomes true the first time showBanner succeeds; after that, every later banner load also
	/// logs the analytics event in HandleAdLoaded.
	/// </summary>
	bool isSelected = false;
	public override bool isInterstitialReady ()
	{
		return (interstitial != null && interstitial.IsLoaded());
	}
	/// <summary>
	/// When interstitial is null, a fresh ad is built and its handlers are subscribed once. An
	/// empty configured ID stops the method before any request is made.
	/// </summary>
	public override void loadInterstitial() {
		if (interstitial == null) {
			string iId = AdsInfo.instance.admob.interstitialIDAndroid;
			if(iId == string.Empty)
				return;
			interstitial = new InterstitialAd(iId);
			interstitial.OnAdLoaded += HandleInterstitialLoaded;
			interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
			interstitial.OnAdOpening += HandleInterstitialOpened;
			interstitial.OnAdClosed += HandleInterstitialClosed;
			interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
		}
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}
	public override void showBanner() {
		if(isBannerReady())
		{
			isSelected = true;
			Umeng.Analytics.Event ("57");
			bannerView.Show();
		}
	}
	public override bool isBannerReady() {
		return bannerLoaded;
	}
	/// <summary>
	/// pos is read only when the banner is first created: loadBanner(1) places it at Top. A later
	/// retryLoadBanner passes 0, but it reuses the existing Top view.
	/// </summary>
	public override void loadBanner(int pos) {
		if (bannerView == null) {
			string iId = AdsInfo.instance.admob.bannerIDAndroid;
			if(iId == string.Empty)
				return;						
			AdPosition adPos = pos == 1?AdPosition.Top:AdPosition.Bottom;
			bannerView = new BannerView(iId, AdSize.SmartBanner,adPos);
			// The banner is hidden right after creation, so a successful load does not display it
			// until showBanner runs.
			bannerView.Hide();	
			// Register event handlers.
			bannerView.OnAdLoaded += HandleAdLoaded;
			bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
			bannerView.OnAdOpening += HandleAdOpened;
			bannerView.OnAdClosed += HandleAdClosed;
			bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
		}
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}
	public override void hideBanner() {
		if(bannerView != null)
			bannerView.Hide();	
	}
	public override void showRewardVideo() {
		if(rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
	}
	public override bool isRewardVideoReady () {
		return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
	}

	/// <summary>
	/// RewardBasedVideoAd.Instance is shared, so the null check keeps each handler from being
	/// subscribed more than once.
	/// </summary>
	public override void loadRewardVideo() {
		if (rewardBasedVideo == null) {
			rewardBasedVideo = RewardBasedVideoAd.Instance;
			// Called when an ad request has successfully loaded.
			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			// Called when an ad request failed to load.
			
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			// Called when an ad is shown.
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			// Called when the ad starts to play.
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			// Called when the user should be rewarded for watching a video.
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			// Called when the ad is closed.
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			// Called when the ad click caused the user to leave the application.
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		}
		// The ID is read on every call, after the handlers are attached, so an empty ID leaves the
		// handlers in place but sends no request.
		string rewardId = AdsInfo.instance.admob.rewardIDAndroid;
		if(rewardId == string.Empty)
			return;
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request,rewardId);
	}
	/// <summary>
	/// This is called by name through Invoke, so renaming it stops the banner retry.
	/// </summary>
	void retryLoadBanner()
	{
		this.loadBanner (0);
	}
	#region Banner callback handlers
	public void HandleAdLoaded(object sender, EventArgs args) {
		if(isSelected)
		{
			Umeng.Analytics.Event ("57");
		}
		bannerLoaded = true;
		if(onBannerEvent != null)
		{
			onBannerEvent(0,"onADReceive");
		}
	}
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		// Retries the load every 3 seconds for as long as failures continue. No attempt count
		// limits it.
		Invoke ("retryLoadBanner", 3.0f);
		Debug.LogError ("admob banner HandleAdFailedToLoad:" + args.Message);
		if (onBannerEvent != null) {
			onBannerEvent (0,"onNoAD");
		}
	}
	public void HandleAdOpened(object sender, EventArgs args) {
		if (onBannerEvent != null) {
			onBannerEvent (0,"onADOpened");
		}
	}
	public void HandleAdClosed(object sender, EventArgs args) {
		if (onBannerEvent != null) {
			onBannerEvent (0,"onADClosed");
		}
	}
	public void HandleAdLeftApplication(object sender, EventArgs args) {
		if (onBannerEvent != null) {
			onBannerEvent (0,"onADLeftApplication");
		}
	}

	#endregion

	#region Interstitial callback handlers
	public void HandleInterstitialLoaded(object sender, EventArgs args) {
		if (onInterstitialEvent != null) {
			onInterstitialEvent (0,"onADReceive");
		}
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		// Invoke looks up loadInterstitial by its string name. Because interstitial is still set,
		// the retry reuses the same ad object.
		Invoke ("loadInterstitial", 3.0f);
		Debug.LogError ("admob interstitial HandleAdFailedToLoad:" + args.Message);
		if (onInterstitialEvent != null) {
			onInterstitialEvent (0,"onNoAD");
		}
	}
	public void HandleInterstitialOpened(object sender, EventArgs args) {
		if (onInterstitialEvent != null) {
			onInterstitialEvent (0,"onADOpened");
		}
	}
	public void HandleInterstitialClosed(object sender, EventArgs args) {
		// Clearing the field makes loadInterstitial build and subscribe a new InterstitialAd
		// before requesting the next ad.
		interstitial = null;
		this.loadInterstitial ();
		if (onInterstitialEvent != null) {
			onInterstitialEvent (0,"onADClosed");
		}
	}
	public void HandleInterstitialLeftApplication(object sender, EventArgs args) {
		if (onInterstitialEvent != null) {
			onInterstitialEvent (0,"onADLeftApplication");
		}
	}
	
	#endregion

	#region RewardBased Video callback handlers

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
		if (onRewardEvent != null) {
			onRewardEvent (0,"onADReceive",null);
		}
	}
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		// Retries through Invoke by method name after 3 seconds, re-reading the reward ID each
		// time.
		Invoke ("loadRewardVideo", 3.0f);
		Debug.LogError ("admob reward HandleAdFailedToLoad:" + args.Message);
		if (onRewardEvent != null) {
			onRewardEvent (0,"onNoAD",null);
		}
	}
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
		if (onRewardEvent != null) {
			onRewardEvent (0,"onADOpened",null);
		}
	}
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
		
	}
	/// <summary>
	/// Starts the next request before listeners hear onADClosed, so a new video is already loading
	/// when they react.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
		loadRewardVideo ();
		if (onRewardEvent != null) {
			onRewardEvent (0,"onADClosed",null);
		}
	}

	/// <summary>
	/// Of the reward callbacks, only this one passes the Reward object itself (type and amount) to
	/// onRewardEvent; the others pass null.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
		Umeng.Analytics.Event ("511");
		string type = args.Type;
		double amount = args.Amount;
		Debug.LogError("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
		if (onRewardEvent != null) {
			onRewardEvent (0,"onADReward",args);
		}
	}
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
		if (onRewardEvent != null) {
			onRewardEvent (0,"onADLeftApplication",null);
		}
	}
	#endregion
}
