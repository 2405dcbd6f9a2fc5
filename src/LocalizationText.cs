/*
 * On start, puts the localized string for key into the Text when one exists, and loads its font
 * from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : MonoBehaviour
{

	public string key = " ";
	// Use this for initialization
	void Start ()
	{
		string res = MutiLanguage.getInstance ().GetValue (key);
		if (res != null && !res.Equals (string.Empty)) {
			this.GetComponent<Text> ().text = res;
		}
		this.GetComponent<Text> ().font = Resources.Load ("Fonts/TektonPro-Bold") as Font;
	}
	
}
