/*
 * Builds the floor as an edge collider at the bottom margin, reaching a third past the screen edge
 * on each side, and handles balls that land on it. Each landing stops the ball and sets its height
 * to the shoot position. The first ball of a round becomes the cannon's first ball, and later ones
 * move to it; loadNextLevel resets this for the next round.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{

	private static Ground instance;
	private bool firstGroundBall;


	public static Ground Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		Vector3 screenSize = GameInfo.Instance.getScreenEdgeInWorld ();
		float _y = -screenSize.y + CellsManager.GetMarginBottom ();

		Debug.Log ("=====GROUND======:" + _y);

		EdgeCollider2D ec2d = this.gameObject.AddComponent<EdgeCollider2D> ();
		Vector2[] vecs = new Vector2[2];

		vecs [0] = new Vector2 (-(screenSize.x + (screenSize.x / 3)), _y);
		vecs [1] = new Vector2 ((screenSize.x + (screenSize.x / 3)), _y);

		ec2d.points = vecs;

		firstGroundBall = false;
	}

	

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	void OnCollisionEnter2D (Collision2D coll)
	{
		Debug.Log ("ground collision: " + coll.gameObject.GetInstanceID () + " position: " + coll.gameObject.transform.position);
		coll.rigidbody.velocity = new Vector2 (0, 0);
		// Snapping y to the shoot height keeps the later move to the shoot position level, since
		// SetFirstBall takes that position from a ball snapped the same way.
		coll.gameObject.transform.position = new Vector3 (coll.gameObject.transform.position.x, Cannon.Instance.GetShootPos ().y, coll.gameObject.transform.position.z);
		if (!firstGroundBall) {			
			firstGroundBall = true;
			Cannon.Instance.SetFirstBall (coll.gameObject);
			Cannon.Instance.IncreaseFinishedBall ();
		} else {
			coll.gameObject.GetComponent<Bullet> ().moveToShootPos (Cannon.Instance.GetShootPos ());
		}
	}

	public void loadNextLevel ()
	{
		firstGroundBall = false;
	}
}
