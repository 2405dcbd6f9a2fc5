/*
 * Grid of shop cells whose children are named 1, 2, 3 and so on by position, so child i is found
 * by the name i+1 and selection is a list of these positions. SetValue reuses existing children,
 * creates missing ones from itemPrefab, and shows one per value. getSelected and setSelected read
 * and write selection across all children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyGrid : GridLayoutGroup
{
	public GameObject itemPrefab;

	private float itemSize = 4f;

	public void Init(GameObject item)
	{
		// Four columns across the width less 80: a width of 880 gives cells 200 wide and 300 high.
		float x = (base.rectTransform.rect.width - 80f) / this.itemSize;
		base.cellSize = new Vector2(x, 300f);
		this.itemPrefab = item;
	}

	public void setSelected(List<int> selected)
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject child = base.transform.Find((i + 1).ToString()).gameObject;
			// Position i must equal the item's index for BtnItem's selection updates to land on
			// the right cell.
			child.GetComponent<BtnItem>().setSelected(selected.Contains(i));
		}
	}

	public List<int> getSelected()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject child = base.transform.Find((i + 1).ToString()).gameObject;
			if (child.GetComponent<BtnItem>().isSelected())
			{
				list.Add(i);
			}
		}
		return list;
	}

	public void SetValue<T>(object[] value)
	{
		// Children beyond value.Length stay hidden after this call.
		this.HideChild(base.gameObject);
		if (base.gameObject.transform.childCount < value.Length)
		{
			for (int i = base.gameObject.transform.childCount; i < value.Length; i++)
			{
				GameObject child = this.CreateChild(i);
				child.AddComponent(typeof(T));
			}
		}
		for (int j = 0; j < value.Length; j++)
		{
			GameObject child = base.transform.Find((j + 1).ToString()).gameObject;
			BaseItem baseItem = child.GetComponent(typeof(T)) as BaseItem;
			child.SetActive(true);
			baseItem.setData(value[j]);
		}
	}

	private GameObject CreateChild(int index)
	{
		GameObject child = GameObject.Instantiate(this.itemPrefab);
		child.name = (index + 1).ToString();
		child.transform.parent = base.gameObject.transform;
		child.transform.localScale = new Vector3(1f, 1f, 1f);
		child.transform.localPosition = new Vector3(0f, 0f, 0f);
		child.SetActive(false);
		return child;
	}

	private void HideChild(GameObject go)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.Find((i + 1).ToString()).gameObject;
			child.SetActive(false);
		}
	}
}
