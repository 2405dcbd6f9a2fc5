using System;
using UnityEngine;

public class ScreenEdge : MonoBehaviour
{
	private static ScreenEdge instance;

	public static ScreenEdge Instance
	{
		get
		{
			if (ScreenEdge.instance == null)
			{
				ScreenEdge.instance = (UnityEngine.Object.FindObjectOfType(typeof(ScreenEdge)) as ScreenEdge);
				if (ScreenEdge.instance == null)
				{
					GameObject gameObject = new GameObject("ScreenEdge");
					ScreenEdge.instance = gameObject.AddComponent<ScreenEdge>();
				}
			}
			return ScreenEdge.instance;
		}
	}

	private void Start()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();
		float num = -screenEdgeInWorld.y + CellsManager.GetMarginBottom();
		float y = num * 4f / 3f;
		float num2 = (1f - GameManager.Instance.TopBarPanel.GetComponent<RectTransform>().anchorMin.y) * 2f * screenEdgeInWorld.y;
		Debug.Log("anchor y : " + GameManager.Instance.TopBarPanel.GetComponent<RectTransform>().anchorMin.y);
		Debug.Log("marginTop : " + num2);
		EdgeCollider2D edgeCollider2D = base.gameObject.AddComponent<EdgeCollider2D>();
		Vector2[] array = new Vector2[4];
		float marginX = CellsManager.GetMarginX();
		array[0] = new Vector2(-screenEdgeInWorld.x + marginX, y);
		array[1] = new Vector2(-screenEdgeInWorld.x + marginX, screenEdgeInWorld.y - num2);
		array[2] = new Vector2(screenEdgeInWorld.x - marginX, screenEdgeInWorld.y - num2);
		array[3] = new Vector2(screenEdgeInWorld.x - marginX, y);
		edgeCollider2D.points = array;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Debug.Log("ground: OnCollisionEnter2D " + coll.gameObject.GetInstanceID());
		AudioManager.Instance.PlayCollision();
		if (coll.gameObject.GetComponent<Bullet>().IsLastCollisdeWithEdge())
		{
			if (coll.gameObject.transform.position.x < 0f && coll.gameObject.GetComponent<Bullet>().LastEdgeCollisionPos.y == coll.gameObject.transform.position.y && coll.gameObject.GetComponent<Bullet>().LastEdgeCollisionPos.y != Cannon.Instance.GetShootPos().y)
			{
				Debug.Log("连续边缘碰撞，添加偏移量");
				Rigidbody2D component = coll.gameObject.GetComponent<Rigidbody2D>();
				component.velocity = new Vector2(component.velocity.x, Configration.BulletSpeedOffset).normalized * Configration.BulletSpeed;
			}
		}
		else
		{
			coll.gameObject.GetComponent<Bullet>().LastEdgeCollisionPos = coll.gameObject.transform.position;
		}
	}

	private void OnCollisionStay2D(Collision2D coll)
	{
		Debug.Log("ground: OnCollisionEnter2D " + coll.gameObject.GetInstanceID());
		Rigidbody2D component = coll.gameObject.GetComponent<Rigidbody2D>();
		if (component.velocity.y == 0f && coll.gameObject.transform.position.y < 0f)
		{
			component.velocity = new Vector2(component.velocity.x, Configration.BulletSpeedOffset).normalized * Configration.BulletSpeed;
		}
	}
}
