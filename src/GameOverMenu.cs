/*
 * End-of-round menu showing the reached round and the best round. Continue, restart and home
 * clicks go to the caller's handler, while buy, leaderboard and share are handled here. Buy opens
 * a shop canvas created on first use, leaderboard opens the fixed board, and share sends a
 * localized message with an image. The continue button is visible only while a reward video is
 * ready, once updateVideoStatus has run.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenu : BaseMenu
{
	public GameObject shop;

	private GameObject shopInstance;

	private GameObject btnReStart;

	private GameObject btnBuy;

	private GameObject btnHome;

	private GameObject btnRange;

	private GameObject btnShare;

	private GameObject btnContinue;

	public override void init(GameObject parent)
	{
		if (this.gameObject == null)
		{
			this.shop = Resources.Load<GameObject>("Prefabs/Shop");
			base.init(parent, "Prefabs/GameOverMenu");
			this.btnReStart = GameObject.Find("btn_restart");
			this.btnBuy = GameObject.Find("btn_buy");
			this.btnHome = GameObject.Find("btn_home");
			this.btnRange = GameObject.Find("btn_range");
			this.btnShare = GameObject.Find("btn_share");
			this.btnContinue = GameObject.Find("btn_continue");
			// SetRound and the Find calls above need the menu still active, since GameObject.Find
			// skips inactive objects, so they run before hide.
			this.SetRound();
			base.hide();
		}
	}

	public override void setOnclickListener(OnClick click)
	{
		base.bindListener(this.btnContinue, click);
		base.bindListener(this.btnReStart, click);
		base.bindListener(this.btnHome, click);
		base.bindListener(this.btnBuy, new OnClick(this.OnBtnClick));
		base.bindListener(this.btnRange, new OnClick(this.OnBtnClick));
		base.bindListener(this.btnShare, new OnClick(this.OnBtnClick));
	}

	public void updateVideoStatus()
	{
		this.btnContinue.SetActive(Ads.instance.isRewardVideoReady());
	}

	private void OnBtnClick(GameObject btnObject)
	{
		string name = btnObject.name;
		if (name != null)
		{
			if (!(name == "btn_range"))
			{
				if (!(name == "btn_buy"))
				{
					if (name == "btn_share")
					{
						Umeng.Analytics.Event("35");
						// The sharetitle text is a format string that receives the current round
						// as its first argument.
						string text = string.Format(MutiLanguage.getInstance().GetValue("sharetitle"), GameManager.Instance.CurrentRound + string.Empty) + "\n" + MutiLanguage.getInstance().GetValue("sharedscrip") + "\nFree downlod from:https://play.google.com/store/apps/details?id=com.example.blockgame";
						ShareUtil.ShareNative(text, this.getShareFilePath("Image/share"), string.Empty, string.Empty);
					}
				}
				else
				{
					Umeng.Analytics.Event("32");
					// The shop is instantiated once and reused, at sort order 13 above this menu.
					if (this.shopInstance == null)
					{
						this.shopInstance = GameObject.Instantiate(this.shop);
						this.shopInstance.GetComponent<Canvas>().worldCamera = Camera.main;
						this.shopInstance.GetComponent<Canvas>().sortingLayerName = "Forground";
						this.shopInstance.GetComponent<Canvas>().sortingOrder = 13;
					}
					this.shopInstance.SetActive(true);
				}
			}
			else
			{
				Umeng.Analytics.Event("34");
				SocialHelper.showLeaderBoard();
			}
		}
	}

	/// <summary>
	/// Encodes the resource texture to JPG under persistentDataPath only once. If share.jpg already
	/// exists it is returned unchanged, so a changed resource image is not written again.
	/// </summary>
	private string getShareFilePath(string originPath)
	{
		Texture2D texture2D = Resources.Load<Texture2D>(originPath);
		string path = Application.persistentDataPath + "/share.jpg";
		if (!File.Exists(path))
		{
			byte[] bytes = texture2D.EncodeToJPG();
			File.WriteAllBytes(path, bytes);
		}
		return path;
	}

	public void SetRound()
	{
		GameObject.Find("tv_score").GetComponent<Text>().text = GameManager.Instance.CurrentRound + string.Empty;
		GameObject.Find("tv_best_score").GetComponent<Text>().text = ShareUtils.getBestRound().ToString();
	}
}
