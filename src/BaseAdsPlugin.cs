using UnityEngine;
using CallBack;

/// <summary>
/// An ads network behind Ads: loads and shows banners, interstitials and reward videos and reports
/// what happens to them through the three callbacks.
/// </summary>
public abstract class BaseAdsPlugin : MonoBehaviour {

	public AdsEventCallBack onBannerEvent;
	public AdsEventCallBack onInterstitialEvent;
	public RewardEventCallBack onRewardEvent;

	public abstract void loadBanner (int pos);
	public abstract bool isBannerReady ();
	public abstract void showBanner ();
	public abstract void hideBanner ();

	public abstract void loadInterstitial ();
	public abstract bool isInterstitialReady ();
	public abstract void showInterstitial ();

	public abstract void loadRewardVideo ();
	public abstract bool isRewardVideoReady ();
	public abstract void showRewardVideo ();
}
