/*
 * Shop cell that shows one Item: its icon, its price or an owned/selected label, and a highlighted
 * background when selected. A click buys an unowned item if coins suffice, or selects an owned
 * one. Either way the selection goes back through the parent MyGrid, which calls setSelected on
 * every cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnItem : BaseItem
{
	private Image sprite;

	private Image bg;

	private Text coin;

	private Text statusSelected;

	private Text statusOwned;

	private GameObject unOwn;

	private Sprite bgSelected;

	private Sprite bgNormal;

	private Item data;

	/// <summary>
	/// Caches child parts by name. The price text lives under the unown child, which is hidden once
	/// the item is owned.
	/// </summary>
	private void Awake()
	{
		this.bgSelected = Resources.Load<Sprite>("Image/s_box_ok");
		this.bgNormal = Resources.Load<Sprite>("Image/s_box_bg");
		this.sprite = base.transform.Find("sprite").GetComponent<Image>();
		this.bg = base.transform.Find("bg").GetComponent<Image>();
		this.statusSelected = base.transform.Find("selected").GetComponent<Text>();
		this.statusOwned = base.transform.Find("owned").GetComponent<Text>();
		this.unOwn = base.transform.Find("unown").gameObject;
		this.coin = this.unOwn.transform.Find("cost").GetComponent<Text>();
	}

	private void Start()
	{
	}

	public override void setData(object data)
	{
		this.data = (Item)data;
		this.sprite.overrideSprite = Resources.Load<Sprite>(this.data.sprite);
		this.coin.text = this.data.coin + string.Empty;
		this.setSelected(this.data.selected);
		// Each setData call adds another click listener to the Button.
		base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
	}

	public void setSelected(bool selected)
	{
		if (selected)
		{
			// Indices below 8 are bullets and the rest are cannons; only a selected item is
			// persisted.
			if (this.data.index < 8)
			{
				ShareUtils.setSelectedBullet(this.data.realSprite);
			}
			else
			{
				ShareUtils.setSelectedCannon(this.data.realSprite);
			}
		}
		this.data.selected = selected;
		this.bg.overrideSprite = ((!selected) ? this.bgNormal : this.bgSelected);
		if (this.data.owned)
		{
			this.unOwn.SetActive(false);
			this.statusSelected.gameObject.SetActive(selected);
			this.statusOwned.gameObject.SetActive(!selected);
		}
		else
		{
			this.unOwn.SetActive(true);
			this.statusSelected.gameObject.SetActive(false);
			this.statusOwned.gameObject.SetActive(false);
		}
	}

	public bool isSelected()
	{
		return this.data.selected;
	}

	private void OnClick()
	{
		if (!this.data.owned)
		{
			// With too few coins the click does nothing.
			if (ShareUtils.getCoins() >= this.data.coin)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// The analytics type is 1 for a bullet and 2 for a cannon.
				dictionary.Add("type", (this.data.index >= 8) ? "2" : "1");
				Umeng.Analytics.Event("43", dictionary);
				ShareUtils.updateCoins(this.data.coin * -1);
				ShareUtils.setOwnedProduct(this.data.index);
				this.data.owned = true;
				this.updateParentSelect();
				AudioManager.Instance.PlayClick();
			}
		}
		else if (!this.data.selected)
		{
			this.updateParentSelect();
			AudioManager.Instance.PlayClick();
		}
	}

	/// <summary>
	/// Rewrites the grid's selection list, where slot 0 holds the bullet and slot 1 the cannon, so
	/// at least two cells must already be selected. Example: with [2, 9] selected, clicking item 5
	/// gives [5, 9], and the grid marks children 5 and 9.
	/// </summary>
	private void updateParentSelect()
	{
		List<int> selected = base.transform.parent.GetComponent<MyGrid>().getSelected();
		if (this.data.index < 8)
		{
			selected[0] = this.data.index;
		}
		else
		{
			selected[1] = this.data.index;
		}
		base.transform.parent.GetComponent<MyGrid>().setSelected(selected);
	}
}
