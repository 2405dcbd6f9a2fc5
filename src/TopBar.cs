/*
 * Shows the best round, current round and coins with localized titles, refreshed on Start and on
 * each new level. While enabled it subscribes to ShareUtils coin changes, so the coin text follows
 * every save. The static Instance is the last TopBar to wake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBar : MonoBehaviour
{


	public const string PREF_KEY_CURRENT_LEVEL = "Progress_CurrentLevel";

	private static TopBar instance;

	public Text BestTitle;
	public Text BestValue;
	public Text RoundTitle;
	public Text RoundValue;
	public Text CoinTitle;
	public Text CoinValue;


	public static TopBar Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	void OnEnable ()
	{
		Debug.Log ("OnEnable");
		// Removing before adding keeps a re-enabled bar from subscribing twice; removing a handler
		// that is not subscribed does nothing.
		ShareUtils.removeListener (UpdateCoins);
		ShareUtils.addListener (UpdateCoins);
	}


	// Use this for initialization
	void Start ()
	{
		RefreshUI ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDestroy ()
	{
		Debug.Log ("OnDestroy");
		// Unsubscribes so the static event stops calling a destroyed component.
		ShareUtils.removeListener (UpdateCoins);
	}

	public void Pause ()
	{
		GameManager.Instance.SetPaused ();
	}


	public void UpdateCoins (int coins)
	{
		CoinValue.text = string.Empty + coins;
	}


	public void LoadNextLevel ()
	{
		RefreshUI ();
	}

	private void RefreshUI ()
	{
		BestValue.text = string.Empty + ShareUtils.getBestRound ();
		RoundValue.text = string.Empty + GameManager.Instance.CurrentRound;
		CoinValue.text = string.Empty + ShareUtils.getCoins ();

		BestTitle.text = string.Empty + MutiLanguage.getInstance ().GetValue ("best");

		RoundTitle.text = string.Empty + MutiLanguage.getInstance ().GetValue ("round");

		CoinTitle.text = string.Empty + MutiLanguage.getInstance ().GetValue ("coin");

	}
}
