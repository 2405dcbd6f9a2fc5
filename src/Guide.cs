/*
 * Drives the guide panel's two page-indicator images. Each frame it checks whether the first page
 * panel still sits right of the screen's left edge and swaps the two sprites to match. close hides
 * the panel and plays a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour {

    GameObject firstView;
    Text tv_title;
    Image iv_1;
    Image iv_2;

    float leftEdge;
    Sprite point1;
    Sprite point2;
    // Use this for initialization
    void Awake () {
        point1= Resources.Load<Sprite>("Image/guide_point1");
        point2= Resources.Load<Sprite>("Image/guide_point2");
    }

    void Start () {
        firstView = GameObject.Find("Panel_1");
        tv_title= GameObject.Find("tv_title").GetComponent<Text>();
        iv_1 = GameObject.Find("iv_1").GetComponent<Image>();
        iv_2 = GameObject.Find("iv_2").GetComponent<Image>();
        // World x of the screen's bottom-left corner, used as the threshold that decides which
        // page is showing.
        leftEdge = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
    }
	
	// Update is called once per frame
	void Update () {
        if (firstView.transform.position.x > leftEdge)
        {
            iv_1.overrideSprite= point1;
            iv_2.overrideSprite = point2;
        }
        else {
            iv_1.overrideSprite = point2;
            iv_2.overrideSprite = point1;
        }
	}

    public void close() {
        gameObject.SetActive(false);
        AudioManager.Instance.PlayClick();
    }
}
