using System;
using UnityEngine;

/// <summary>
/// The twin of ConfigrationRemote for the ads: takes the ad unit ids from the remote "ads_config".
/// </summary>
public class AdsRemoteConfig : MonoBehaviour
{
	public static AdsRemoteConfig instance;

	static AdsRemoteConfig()
	{
		GameObject container = new GameObject("ads_remote_config");
		DontDestroyOnLoad(container);
		instance = container.AddComponent<AdsRemoteConfig>();
	}

	/// <summary>
	/// Empty: calling it through AdsRemoteConfig.instance only makes the listening object.
	/// </summary>
	public void begin()
	{
	}

	void Start()
	{
		RemoteSettings.Updated += handleRemoteUpdate;
	}

	/// <summary>
	/// The ids the JSON holds replace those in AdsInfo.instance; empty or unparsable JSON, or an id
	/// it lacks, keeps the ids there are. The object is destroyed after the first update.
	/// </summary>
	private void handleRemoteUpdate()
	{
		RemoteSettings.Updated -= handleRemoteUpdate;
		string adsConfig = RemoteSettings.GetString("ads_config", string.Empty);
		Debug.Log("remote ads config:" + adsConfig);
		if (adsConfig != string.Empty)
		{
			try
			{
				AdsInfo info = JsonUtility.FromJson<AdsInfo>(adsConfig);
				if (info != null && info.admob != null)
				{
					AdsInfo.Admob ids = AdsInfo.instance.admob;
					ids.bannerIDAndroid = info.admob.bannerIDAndroid ?? ids.bannerIDAndroid;
					ids.interstitialIDAndroid = info.admob.interstitialIDAndroid ?? ids.interstitialIDAndroid;
					ids.rewardIDAndroid = info.admob.rewardIDAndroid ?? ids.rewardIDAndroid;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("parse remote ads config error:" + e.Message + "! keep the ads ids!");
			}
		}
		Destroy(gameObject);
	}
}
