/*
 * Lazily created singleton that builds an open edge collider around the play area and corrects
 * bullets that hit it. The left and right walls are inset by the cell margin, and the top edge
 * sits below the top bar. Colliding objects must carry a Bullet component, which stores where each
 * one last touched the edge.
 */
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
				// Uses an existing ScreenEdge in the scene, or else creates one on a new object.
				ScreenEdge.instance = (UnityEngine.Object.FindObjectOfType(typeof(ScreenEdge)) as ScreenEdge);
				if (ScreenEdge.instance == null)
				{
					GameObject container = new GameObject("ScreenEdge");
					ScreenEdge.instance = container.AddComponent<ScreenEdge>();
				}
			}
			return ScreenEdge.instance;
		}
	}

	private void Start()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();
		float groundY = -screenEdgeInWorld.y + CellsManager.GetMarginBottom();
		// The walls start at 4/3 of the ground height: with edge y 5 and bottom margin 1, groundY
		// is -4 and the walls start at about -5.33.
		float y = groundY * 4f / 3f;
		// Top bar height in world units, since the screen spans 2 times edge y: anchor 0.9 with
		// edge y 5 gives 1, so the top edge sits at 4.
		float marginTop = (1f - GameManager.Instance.TopBarPanel.GetComponent<RectTransform>().anchorMin.y) * 2f * screenEdgeInWorld.y;
		Debug.Log("anchor y : " + GameManager.Instance.TopBarPanel.GetComponent<RectTransform>().anchorMin.y);
		Debug.Log("marginTop : " + marginTop);
		EdgeCollider2D edgeCollider2D = base.gameObject.AddComponent<EdgeCollider2D>();
		Vector2[] points = new Vector2[4];
		float marginX = CellsManager.GetMarginX();
		points[0] = new Vector2(-screenEdgeInWorld.x + marginX, y);
		points[1] = new Vector2(-screenEdgeInWorld.x + marginX, screenEdgeInWorld.y - marginTop);
		points[2] = new Vector2(screenEdgeInWorld.x - marginX, screenEdgeInWorld.y - marginTop);
		points[3] = new Vector2(screenEdgeInWorld.x - marginX, y);
		edgeCollider2D.points = points;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Debug.Log("ground: OnCollisionEnter2D " + coll.gameObject.GetInstanceID());
		AudioManager.Instance.PlayCollision();
		// When Bullet reports its last collision was with an edge, a hit on the left half at that
		// same height, other than the shooting height, gets its vertical speed set to the offset
		// and is rescaled to BulletSpeed. Any other hit only records the position.
		if (coll.gameObject.GetComponent<Bullet>().IsLastCollideWithEdge())
		{
			if (coll.gameObject.transform.position.x < 0f && coll.gameObject.GetComponent<Bullet>().LastEdgeCollisionPos.y == coll.gameObject.transform.position.y && coll.gameObject.GetComponent<Bullet>().LastEdgeCollisionPos.y != Cannon.Instance.GetShootPos().y)
			{
				Debug.Log("连续边缘碰撞，添加偏移量");
				Rigidbody2D rigidbody2d = coll.gameObject.GetComponent<Rigidbody2D>();
				rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, Configration.BulletSpeedOffset).normalized * Configration.BulletSpeed;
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
		Rigidbody2D rigidbody2d = coll.gameObject.GetComponent<Rigidbody2D>();
		// A bullet sliding along the edge below y 0 with no vertical speed gets the same nudge.
		if (rigidbody2d.velocity.y == 0f && coll.gameObject.transform.position.y < 0f)
		{
			rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, Configration.BulletSpeedOffset).normalized * Configration.BulletSpeed;
		}
	}
}
