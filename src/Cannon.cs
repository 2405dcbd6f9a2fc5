/*
 * Runs the aim-and-fire cycle for the player's stream of balls. Each frame it reads touch input:
 * dragging aims opposite to the drag, with a line that grows longer the further the finger moves
 * down, and turns the cannon. Releasing after a valid line fires the first ball, and a fixed-frame
 * delay coroutine then spawns the rest one at a time until remainBallToShoot reaches zero. Ground,
 * Bullet and NewBullet call back as balls land, return or are collected. checkFinishThisRound asks
 * GameManager for the next level once every ball is back and the cannon has reached its new
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cannon : MonoBehaviour
{

	private static Cannon instance;
	public GameObject point_shine;
	public GameObject point_org;
	public GameObject particle;
	public Text BulletCountText;
	public Image CannoImage;
	public GameObject BulletPref;


	private GameObject firstBullet;
	private	Vector3 shootPos;
	private int bulletCount;
	private bool shootted;
	private bool movingToShootPos;
	private TouchUtils touchUtil;

	private LineRenderer lineRenderer;


	private bool startDrawShootLine;
	private Vector2 shootLineEndPos;

	private bool resetRotation;

	private bool shootting;

	public int finishedBall;
	public int remainBallToShoot;
	private float bulletRadius;

	private bool firstBallSetted = false;

	public static Cannon Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		touchUtil = new TouchUtils ();
		bulletCount = 1;
		Vector3 screenSize = GameInfo.Instance.getScreenEdgeInWorld ();
		float _y = -screenSize.y + CellsManager.GetMarginBottom ();
		// Sets the shoot position one and a half collider radii above the ground line. For
		// example, radius 0.2 gives _y + 0.3, which rests the ball just above the ground edge.
		shootPos = new Vector3 (0, _y + BulletPref.transform.GetComponent<CircleCollider2D> ().radius + (BulletPref.transform.GetComponent<CircleCollider2D> ().radius / 2), 0);
		Debug.Log ("=====CANNON======_y " + _y + "shootPos: " + shootPos);
		firstBullet = ObjectPool.Instance.Spawn (BulletPref, shootPos, Quaternion.identity);
	}

	// Use this for initialization
	void Start ()
	{	

		this.gameObject.transform.position = shootPos;
		Debug.Log ("=====CANNON======_gameObject.transform.position: " + this.gameObject.transform.position);
		remainBallToShoot = bulletCount;
		lineRenderer = this.GetComponent<LineRenderer> ();
		Color color;
		color = new Color ();
		ColorUtility.TryParseHtmlString ("#5D2750", out color);
		CannoImage.sprite = Resources.Load<Sprite> (ShareUtils.getSelectedCannon ());

		bulletRadius = BulletPref.GetComponent<CircleCollider2D> ().radius;

		lineRenderer.sortingLayerName = "Cannon";
		lineRenderer.sortingOrder = 0;
		RefreshUI ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckUserShootAction ();
		// The cannon slides only after SetFirstBall has set movingToShootPos in a round that has
		// fired, and its arrival may end the round.
		if (shootted && movingToShootPos) {
			float moveDistance = Configration.CannonToShootSpeed * Time.deltaTime;
			//move cannon to shootpoint
			this.gameObject.transform.position = Vector3.MoveTowards (this.gameObject.transform.position, shootPos, moveDistance);
			if (this.gameObject.transform.position.Equals (shootPos)) {
				movingToShootPos = false;
				RefreshUI ();
				checkFinishThisRound ();
			}
		}

		if (resetRotation) {
			// Each frame Lerp moves the up vector a fraction Time.deltaTime × CannonRotateSpeed of
			// the way back to straight up. The flag clears once the two are equal.
			if (!this.gameObject.transform.up.Equals (Vector3.up)) {
				this.gameObject.transform.up = Vector3.Lerp (this.gameObject.transform.up, Vector3.up, Time.deltaTime * Configration.CannonRotateSpeed);
			} else {
				resetRotation = false;
			}
		}

	}


	public float GetBulletRadius ()
	{
		return bulletRadius;
	}

	private void CheckUserShootAction ()
	{
		Debug.Log ("CheckUserShootAction: shootting" + shootting + "shootted" + shootted);
		touchUtil.OnTouchEvent ();
		if (shootting || shootted) {
			return;
		}

		if (touchUtil.IsFingerMoving ()) {
			resetRotation = false;
			Vector3 shootDirection = (touchUtil.GetStartFingerPos () - touchUtil.GetNowFingerPos ()).normalized;
			float angle = Vector3.Angle (Vector3.right, shootDirection);
			// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z makes
			// directions below the horizontal negative, and the range check then rejects them.
			angle = Vector3.Cross (Vector2.right, shootDirection).z < 0? -angle : angle;

			float minDistance = 4 * GameInfo.Instance.getScreenEdgeInWorld ().x / 3;
			// The length is a base of four thirds of the half-screen width plus four times the
			// downward drag. With a base of 4, a drag of 0.5 gives 6; no downward drag leaves only
			// the base, which clears the line.
			float _distance = minDistance + (touchUtil.GetStartFingerPos ().y - touchUtil.GetNowFingerPos ().y) * 4;
			Debug.Log ("_distance: " + _distance + " _minDistance: " + minDistance);
			if (_distance <= minDistance) {
				Debug.Log ("_distance <= _minDistance");
				startDrawShootLine = false;
				lineRenderer.positionCount = 0;
				setEffect (false);
				return;
			} 
			// An angle within CannonMinAngle of horizontal returns early and keeps the previous
			// line end, so a release still fires along the last valid aim.
			if (angle < Configration.CannonMinAngle || angle > 180 - Configration.CannonMinAngle) {
				return;
			}

			shootLineEndPos = shootPos + (shootDirection * _distance); 
			startDrawShootLine = true;
			DrawShootLine ();
		} else {
			// When the finger is not moving and a line was drawn earlier, this fires at once.
			// Otherwise, a lifted finger only starts the return to upright.
			if (startDrawShootLine) {
				Shoot (shootLineEndPos);
			} else if (touchUtil.IsFingerUp ()) {
				resetRotation = true;
			}
			startDrawShootLine = false;
			ClearShootLine ();
		}
	}

	private void DrawShootLine ()
	{
		if (!shootted && !GameManager.Instance.IsGameOver ()) {
			Debug.Log ("DrawShootLine: shootted ： " + shootted + "shootPos: " + shootPos + " shootLineEndPos: " + shootLineEndPos);
			lineRenderer.positionCount = 2;
			lineRenderer.SetPosition (0, shootPos);
			lineRenderer.SetPosition (1, shootLineEndPos);
			this.gameObject.transform.up = new Vector3 (shootLineEndPos.x, shootLineEndPos.y, 0) - this.gameObject.transform.position;
			setEffect (true);
		}
	}

	private void ClearShootLine ()
	{
		lineRenderer.positionCount = 0;
		setEffect (false);
	}

	public void Shoot (Vector2 endPos)
	{
		Debug.Log ("Shoot");
		if (!shootted && !GameManager.Instance.IsGameOver ()) {

			// Bullet may have recycled the pooled first ball after its last return, so a fresh one
			// is spawned at the shoot position.
			if (!firstBullet.activeSelf) {
				firstBullet = ObjectPool.Instance.Spawn (BulletPref, shootPos, Quaternion.identity);
			}
			Vector2 direction = (endPos - (Vector2)shootPos).normalized;
			Vector2 _velocity = direction * Configration.BulletSpeed;
			firstBullet.GetComponent<Bullet> ().Shoot (_velocity);
			GameManager.Instance.showSpeedUp ();
			Shoot (_velocity, shootPos);
		}
	}

	/// <summary>
	/// Calls itself once per ball. Each call counts one ball as fired; while balls remain, it waits
	/// BulletShootDeta fixed frames, then spawns and launches the next ball with the same velocity.
	/// With bulletCount 3, the public Shoot fires one ball, two more follow, and the call that
	/// brings the count to zero sets shootted.
	/// </summary>
	private void Shoot (Vector3 velocity, Vector3 shootPos)
	{
		shootting = true;
		GameManager.Instance.DisableGuideAnim ();
		GameManager.Instance.ShowGuideTextFailed ();
		remainBallToShoot--;
		Debug.Log ("shoot: " + remainBallToShoot);
		RefreshUI ();
		if (remainBallToShoot > 0) {
			StartCoroutine (DelayToInvoke.DelayFixedupdateInvokeDo (delegate {
				ObjectPool.Instance.Spawn (BulletPref, shootPos, Quaternion.identity).GetComponent<Bullet> ().Shoot (velocity);
				Shoot (velocity, shootPos);
			}, Configration.BulletShootDeta));
		} else {
			shootting = false;
			resetRotation = true;
			shootted = true;
		}
	}

	public int GetBulletCount ()
	{
		return bulletCount;
	}

	/// <summary>
	/// Raises both totals, since the collected ball counts as already back, so finishedBall can
	/// still reach the larger bulletCount this round.
	/// </summary>
	public void AddBullet (Vector3 position)
	{
		bulletCount++;

		finishedBall++;

		Debug.Log ("AddBullet: bulletCount: " + bulletCount + " finishedBall: " + finishedBall);
	}

	public void decreaseBullet ()
	{
		bulletCount--;
		Debug.Log ("decreaseBullet: bulletCount" + bulletCount);
		RefreshUI ();
		if (bulletCount == 0) {
			GameManager.Instance.GameOver ();
			return;
		}
		checkFinishThisRound ();
	}

	private void RefreshUI ()
	{

		// Before firing it shows how many balls are left to fire. After firing, once the cannon
		// has arrived, it shows how many balls have returned, and it leaves the text alone while
		// finishedBall is zero.
		if (!shootted) {
			BulletCountText.text = string.Empty + remainBallToShoot;
		} else if (shootted && !movingToShootPos && finishedBall > 0) {
			BulletCountText.text = string.Empty + finishedBall;
		}
	}

	public void LoadNextLevel ()
	{
		Debug.Log ("LoadNextLevel");
		shootted = false;
		shootting = false;
		remainBallToShoot = bulletCount;
		finishedBall = 0;
		firstBallSetted = false;
		RefreshUI ();
	}

	public void SetFirstBall (GameObject obj)
	{
		Debug.Log ("SetFirstBall");
		firstBullet = obj; 
		shootPos = firstBullet.transform.position;
		movingToShootPos = true;
		firstBallSetted = true;
	}

	public Vector3 GetShootPos ()
	{
		return shootPos;
	}


	public void LoadProgress (Vector3 shootPos, int bulletCount)
	{
		this.shootPos = shootPos;
		this.gameObject.transform.position = shootPos;
		this.bulletCount = bulletCount;
		remainBallToShoot = bulletCount;
		firstBullet.transform.position = shootPos;
		RefreshUI ();
	}


	public void IncreaseFinishedBall ()
	{
		if (firstBallSetted) {
			finishedBall++;
			Debug.Log ("IncreaseFinishedBall" + finishedBall);
			RefreshUI ();
			checkFinishThisRound ();
		}
	}

	private void checkFinishThisRound ()
	{
		Debug.Log ("checkFinishThisRound ： finishedBall:" + finishedBall + " bulletCount: " + bulletCount + " shootted: " + shootted + " movingToShootPos:" + movingToShootPos);
		// All three conditions must hold, so the round ends on whichever call comes last: the
		// final ball returning, the cannon arriving, or a lost bullet.
		if (finishedBall == bulletCount && shootted && !movingToShootPos) {
			GameManager.Instance.LoadNextLevel ();
		}
	}

	void setEffect (bool show)
	{
		point_shine.SetActive (show);
		point_org.SetActive (!show);
		particle.SetActive (show);
	}

	public Vector3 GetShinePos ()
	{
		return point_shine.transform.position;
	}
}
