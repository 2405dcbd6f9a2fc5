/*
 * Flies a collected ball to the cannon's shine point, starting from rest and gaining speed by
 * NewBulletAcceleration each second. On arrival it adds a ball to the cannon and returns itself to
 * the pool.
 */
using UnityEngine;

public class NewBullet : MonoBehaviour
{

	private bool movingToShootPos;
	private float speed = 7f;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (movingToShootPos) {

			speed += Configration.NewBulletAcceleration * Time.deltaTime;
			float moveDistance = speed * Time.deltaTime;
			//move NewBullet to shootpoint
			this.gameObject.transform.position = Vector3.MoveTowards (this.gameObject.transform.position, Cannon.Instance.GetShinePos (), moveDistance);
			if (this.gameObject.transform.position.Equals (Cannon.Instance.GetShinePos ())) {
				movingToShootPos = false;
				Cannon.Instance.AddBullet (this.gameObject.transform.position);
				ObjectPool.Instance.Recycle (this.gameObject);
			}
		}
	}

	public void MoveToCannon ()
	{
		movingToShootPos = true;
		speed = 0;
	}
}
