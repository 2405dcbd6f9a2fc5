/*
 * Rating prompt: a two-button menu drawn above the other menus that handles its own clicks. Cancel
 * hides it; comment records that the player rated, hides it and opens the platform's store page.
 */
using UnityEngine;

public class CommentMenu : BaseMenu
{
	private GameObject btnComment;

	private GameObject btnCancel;

	public override void init(GameObject parent)
	{
		if (this.gameObject == null)
		{
			base.init(parent, "Prefabs/CommentMenu");
			// Order 13 puts this canvas above the other menus, which use 12.
			this.gameObject.GetComponent<Canvas>().sortingOrder = 13;
			this.btnComment = GameObject.Find("btn_comment");
			this.btnCancel = GameObject.Find("btn_cancel");
			base.hide();
			this.setOnclickListener(new OnClick(this.OnClick));
		}
	}

	public override void setOnclickListener(OnClick click)
	{
		base.bindListener(this.btnComment, click);
		base.bindListener(this.btnCancel, click);
	}

	/// <summary>
	/// Buttons are told apart by GameObject name; any other name does nothing.
	/// </summary>
	private void OnClick(GameObject btnObject)
	{
		string name = btnObject.name;
		if (name != null)
		{
			if (!(name == "btn_cancel"))
			{
				if (name == "btn_comment")
				{
					ShareUtils.setRated();
					base.hide();
					AudioManager.Instance.PlayClick();
					if (Application.platform == RuntimePlatform.Android)
					{
						Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.blockgame");
					}
					else if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						Application.OpenURL(string.Empty);
					}
				}
			}
			else
			{
				AudioManager.Instance.PlayClick();
				base.hide();
			}
		}
	}
}
