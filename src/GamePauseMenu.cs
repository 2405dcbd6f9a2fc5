/*
 * Pause menu whose five buttons all report to the caller's handler. Each time it is shown, the
 * continue, restart and home buttons reset their HomeBtn state.
 */
using UnityEngine;

public class GamePauseMenu : BaseMenu
{
	private GameObject btnContinue;

	private GameObject btnReStart;

	private GameObject btnHome;

	private GameObject btnNoAds;

	private GameObject btnMusic;

	public override void init(GameObject parent)
	{
		if (this.gameObject == null)
		{
			// Buttons are looked up before hide because GameObject.Find does not find inactive
			// objects.
			base.init(parent, "Prefabs/GamePauseMenu");
			this.btnContinue = GameObject.Find("btn_continue");
			this.btnReStart = GameObject.Find("btn_restart");
			this.btnHome = GameObject.Find("btn_home");
			this.btnNoAds = GameObject.Find("btn_no_ads");
			this.btnMusic = GameObject.Find("btn_music");
			base.hide();
		}
	}

	public override void show()
	{
		base.show();
		this.btnContinue.GetComponent<HomeBtn>().reset();
		this.btnReStart.GetComponent<HomeBtn>().reset();
		this.btnHome.GetComponent<HomeBtn>().reset();
	}

	public override void setOnclickListener(OnClick click)
	{
		base.bindListener(this.btnContinue, click);
		base.bindListener(this.btnReStart, click);
		base.bindListener(this.btnHome, click);
		base.bindListener(this.btnNoAds, click);
		base.bindListener(this.btnMusic, click);
	}
}
