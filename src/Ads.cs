using UnityEngine;
using CallBack;
using GoogleMobileAds.Api;

/// <summary>
/// The game's front to the ads: hands on to AdmobAds and relays its reward events.
/// </summary>
public class Ads : MonoBehaviour {

	public static Ads instance;

	public event RewardEventCallBack onRewardEvent;

	private bool noAds = false;

	static Ads()
	{
		GameObject container = new GameObject("ads");
		DontDestroyOnLoad(container);
		instance = container.AddComponent<Ads>();
	}

	void Start()
	{
		BaseAdsPlugin plugin = AdmobAds.instance;
		plugin.onRewardEvent += handleRewardEvent;
		if (!noAds && !plugin.isInterstitialReady())
			plugin.loadInterstitial();
		if (!plugin.isRewardVideoReady())
			plugin.loadRewardVideo();
	}

	private void handleRewardEvent(int pluginIndex, string eventName, Reward args)
	{
		if (onRewardEvent != null)
			onRewardEvent(pluginIndex, eventName, args);
	}

	/// <summary>
	/// Shows an interstitial unless no-ads was bought. One not loaded yet (asked for before Start)
	/// is requested first and shown if it is there at once.
	/// </summary>
	public void showInterstitial()
	{
		if (noAds)
			return;
		BaseAdsPlugin plugin = AdmobAds.instance;
		if (!plugin.isInterstitialReady())
			plugin.loadInterstitial();
		plugin.showInterstitial();
	}

	public void showRewardVideo()
	{
		AdmobAds.instance.showRewardVideo();
	}

	public bool isRewardVideoReady()
	{
		return AdmobAds.instance.isRewardVideoReady();
	}

	/// <summary>
	/// After the no-ads purchase: no more interstitials. Reward videos stay, the player asks for them.
	/// </summary>
	public void setNoAds()
	{
		noAds = true;
	}
}
