using System;

/// <summary>
/// The ad unit ids. AdsRemoteConfig takes them from the remote "ads_config" (this class as JSON).
/// </summary>
[Serializable]
public class AdsInfo
{
	public static AdsInfo instance = new AdsInfo {
		admob = new Admob {
			bannerIDAndroid = "ca-app-pub-XXXX/BANNER_PLACEHOLDER",
			interstitialIDAndroid = "ca-app-pub-XXXX/INTERSTITIAL_PLACEHOLDER",
			rewardIDAndroid = "ca-app-pub-XXXX/REWARD_PLACEHOLDER"
		}
	};

	public Admob admob;

	[Serializable]
	public class Admob
	{
		public string bannerIDAndroid;
		public string interstitialIDAndroid;
		public string rewardIDAndroid;
	}
}
