using GoogleMobileAds.Api;

namespace CallBack
{
	/// <summary>
	/// Banner and interstitial events of an ads plugin: "onADReceive", "onNoAD", "onADOpened",
	/// "onADClosed", "onADLeftApplication".
	/// </summary>
	public delegate void AdsEventCallBack (int pluginIndex, string eventName);

	/// <summary>
	/// Reward video events: the same names and "onADReward", whose args hold the reward (null otherwise).
	/// </summary>
	public delegate void RewardEventCallBack (int pluginIndex, string eventName, Reward args);
}
