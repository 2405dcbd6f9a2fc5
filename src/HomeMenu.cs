/*
 * Home screen menu. init instantiates the prefab once, finds its eight buttons by name while the
 * menu is still active, then hides it. setOnclickListener routes every button to one caller
 * handler, which tells them apart by the button's GameObject name.
 */
using UnityEngine;

public class HomeMenu : BaseMenu
{
	private GameObject btnPlay;

	private GameObject btnRate;

	private GameObject btnShop;

	private GameObject btnGuide;

	private GameObject btnRange;

	private GameObject btnNoAds;

	private GameObject btnMusic;

	private GameObject btnSetting;

	public override void init(GameObject parent)
	{
		if (this.gameObject == null)
		{
			base.init(parent, "Prefabs/HomeMenu");
			this.btnPlay = GameObject.Find("btn_play");
			this.btnRate = GameObject.Find("btn_rate");
			this.btnShop = GameObject.Find("btn_shop");
			this.btnGuide = GameObject.Find("btn_guide");
			this.btnRange = GameObject.Find("btn_range");
			this.btnNoAds = GameObject.Find("btn_no_ads");
			this.btnMusic = GameObject.Find("btn_music");
			this.btnSetting = GameObject.Find("btn_setting");
			base.hide();
		}
	}

	/// <summary>
	/// A button missing from the prefab is skipped by bindListener, and calling this twice adds a
	/// second listener to each button.
	/// </summary>
	public override void setOnclickListener(OnClick click)
	{
		base.bindListener(this.btnPlay, click);
		base.bindListener(this.btnRate, click);
		base.bindListener(this.btnShop, click);
		base.bindListener(this.btnGuide, click);
		base.bindListener(this.btnRange, click);
		base.bindListener(this.btnNoAds, click);
		base.bindListener(this.btnMusic, click);
		base.bindListener(this.btnSetting, click);
	}
}
