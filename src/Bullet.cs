/*
 * Drives one pooled ball. Its sprite comes from the saved bullet choice, and Shoot launches it by
 * setting its Rigidbody2D velocity. Once Ground calls moveToShootPos, it glides each frame to the
 * cannon's shoot position, then tells Cannon it has finished and returns itself to the ObjectPool.
 * It also keeps wormhole, edge-collision and wormhole-count markers for other code to set and
 * read.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{

	private bool inWormHole;
	private Vector3 shootPos;
	private bool movingToShootPos;
	private Rigidbody2D rigidbody2d;
	private SpriteRenderer spriteRenderer;
	private bool isInGround;

	void Awake ()
	{
		rigidbody2d = this.gameObject.GetComponent<Rigidbody2D> ();
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer> ();
		spriteRenderer.sprite = Resources.Load<Sprite> (ShareUtils.getSelectedBullet ());
	}

	// Use this for initialization
	void Start ()
	{
	}

	void FixedUpdate ()
	{

	}


	void Update ()
	{
		if (movingToShootPos) {
			float moveDistance = Configration.BulletMoveToShootSpeed * Time.deltaTime;
			//move bullet to shootpoint
			this.gameObject.transform.position = Vector3.MoveTowards (this.gameObject.transform.position, shootPos, moveDistance);
			// Exact equality works because MoveTowards returns the target itself once the
			// remaining distance is within one step.
			if (this.gameObject.transform.position.Equals (shootPos)) {
				Debug.Log ("bullet Update to shootpos: " + this.gameObject.GetInstanceID ());
				movingToShootPos = false;
				Cannon.Instance.IncreaseFinishedBall ();
				ObjectPool.Instance.Recycle (this.gameObject);
			}
		}
	}



	void OnCollisionEnter2D (Collision2D coll)
	{
		Debug.Log ("Bullet OnCollisionEnter2D : " + coll.gameObject.name);
		GoOutofWormHole ();
	}


	public Vector3 LastEdgeCollisionPos { get; set;}

	public int EnterWormHoleTimes { get; set;}

	public void moveToShootPos (Vector3 lShootPos)
	{
		// This flag is cleared only by Shoot, so the return trip starts at most once per shot and
		// later calls do nothing.
		if (isInGround) {
			return;
		}
		isInGround = true;
		this.shootPos = lShootPos;
		movingToShootPos = true;
		Debug.Log ("bullet moveToShootPos: " + this.gameObject.GetInstanceID ());
	}

	public void GoIntoWormHole (Vector3 toPosition)
	{
		inWormHole = true;
		this.gameObject.transform.position = toPosition;
	}

	public void GoOutofWormHole ()
	{
		inWormHole = false;
	}

	public bool IsInWormHole ()
	{
		return inWormHole;
	}

	public bool IsLastCollideWithEdge ()
	{
		return !LastEdgeCollisionPos.Equals (Vector3.zero);
	}

	public void clearLastCollideWithEdge ()
	{
		LastEdgeCollisionPos = Vector3.zero;
	}

	public void clearLastCollideWithWormHole ()
	{
		EnterWormHoleTimes = 0;
	}

	public void Shoot (Vector2 _velocity)
	{
		isInGround = false;
		this.gameObject.GetComponent<Rigidbody2D> ().velocity = _velocity;
	}


}
