/*
 * Fills the shop grid with sixteen items at start: indices 0–7 are bullets and 8–15 are cannons,
 * each marked owned or selected from what ShareUtils returns.
 */
using System;
using UnityEngine;

public class Shop : MonoBehaviour
{
	public GameObject itemPrefab;

	public MyGrid grid;

	void Start ()
	{
		grid.Init (itemPrefab);
		int[] owned = ShareUtils.getOwnedProduct ();
		string bullet = ShareUtils.getSelectedBullet ();
		string cannon = ShareUtils.getSelectedCannon ();
		object[] items = new object[16];
		for (int i = 0; i < items.Length; i++) {
			Item item = new Item ();
			item.index = i;
			item.realSprite = (i < 8 ? "Image/l_ball" : "Image/l_battery") + (i % 8 + 1);
			item.sprite = item.realSprite;
			item.owned = Array.IndexOf (owned, i) >= 0;
			item.selected = item.realSprite == (i < 8 ? bullet : cannon);
			// The price is 100 per place within each half: i=11 gives Image/l_battery4 at 300
			// coins, while i=0 and i=8 cost nothing.
			item.coin = (i % 8) * 100;
			items [i] = item;
		}
		grid.SetValue<BtnItem> (items);
	}

	public void close ()
	{
		gameObject.SetActive (false);
		AudioManager.Instance.PlayClick ();
	}
}
