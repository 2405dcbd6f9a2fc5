/*
 * Shrinks the button to 90% of its starting scale when clicked; reset puts back the scale saved in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeBtn : MonoBehaviour
{
	private Vector3 originScale;

	void Awake ()
	{
		originScale = transform.localScale;
		GetComponent<Button> ().onClick.AddListener (OnPressed);
	}

	private void OnPressed ()
	{
		transform.localScale = originScale * 0.9f;
	}

	public void reset ()
	{
		transform.localScale = originScale;
	}
}
