/*
 * Base for UI menus built from a Resources prefab: init instantiates the canvas, subclasses find
 * their buttons by name, and each button's clicks reach one handler that is given the clicked
 * button. destroy clears the object so that init can build it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseMenu
{
	public delegate void OnClick(GameObject btnObject);

	protected GameObject gameObject;

	public abstract void init(GameObject parent);

	public abstract void setOnclickListener(OnClick click);

	/// <summary>
	/// Puts the canvas on the main camera at order 12 of the Forground layer. Subclasses find their
	/// buttons before hiding it, because GameObject.Find skips inactive objects.
	/// </summary>
	protected void init(GameObject parent, string src)
	{
		this.gameObject = (Resources.Load(src) as GameObject);
		this.gameObject = GameObject.Instantiate(this.gameObject);
		this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
		this.gameObject.GetComponent<Canvas>().sortingLayerName = "Forground";
		this.gameObject.GetComponent<Canvas>().sortingOrder = 12;
		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void setIcon(string name, string pic)
	{
		GameObject btn = GameObject.Find(name);
		if (btn != null)
		{
			btn.GetComponent<Image>().sprite = Resources.Load<Sprite>(pic);
		}
	}

	public void setText(string name, string text)
	{
		GameObject textObject = GameObject.Find(name + "/Text");
		if (textObject != null)
		{
			textObject.GetComponent<Text>().text = text;
		}
	}

	public virtual void show()
	{
		if (this.gameObject != null)
		{
			this.gameObject.SetActive(true);
		}
	}

	public void hide()
	{
		if (this.gameObject != null)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void destroy()
	{
		if (this.gameObject != null)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			this.gameObject = null;
		}
	}

	/// <summary>
	/// Each call adds one more listener. A null button is skipped, so a prefab without that button
	/// still works.
	/// </summary>
	protected void bindListener(GameObject btnObject, OnClick click)
	{
		if (btnObject != null)
		{
			btnObject.GetComponent<Button>().onClick.AddListener(delegate
			{
				click(btnObject);
			});
		}
	}
}
