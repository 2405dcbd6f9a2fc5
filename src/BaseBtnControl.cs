using UnityEngine;
using UnityEngine.UI;

public class BaseBtnControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// set button icon
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pic"></param>
    public void setIcon(string name,string pic)
    {
        GameObject btn =  GameObject.Find(name);
        if (btn != null)
        {
            btn.GetComponent<Image>().sprite= Resources.Load<Sprite>(pic);
        }
    }

}
