/*
 * Static wrapper over PlayerPrefs for saved settings and progress: music, coins, best round,
 * chosen bullet and cannon sprite paths, owned products, and first-play and rated flags. Booleans
 * are stored as the ints YES and NO. Coin changes go through setCoins or increaseCoin, which save
 * the total and then pass it to subscribers.
 */
using UnityEngine;
using System;
using System.Text;

public class ShareUtils
{
	public delegate void OnCoinsChanged (int coins);

	public static event OnCoinsChanged onCoinsChangedListener;



	public static int HAS_ADS = 1;

	public const string ADS_ID = "201707060303sku04";
	private const string PREF_KEY_HAS_MUSIC = "has_music";

	public const string PREF_KEY_COINS = "Progress_Coins";
	private const string PREF_KEY_BEST_ROUND = "Progress_BestRound";

	private const string PREF_KEY_SELECTED_BULLET = "selected_bullet";

	private const string PREF_KEY_SELECTED_CANNON = "selected_cannon";

	private const string PREF_KEY_OWNED_PRODUCT = "owned_product";

	//是否只播放一次
	private const string PREF_KEY_FIRST_PLAY = "first_play";

	private const string PREF_KEY_RATED = "rated";


	public const int NO = 0;
	public const int YES = 1;

	public static bool getMusicState ()
	{
		// Music counts as on until a state is saved.
		return PlayerPrefs.GetInt (PREF_KEY_HAS_MUSIC, YES) == YES;
	}

	public static void setMusicState (int state)
	{
		PlayerPrefs.SetInt (PREF_KEY_HAS_MUSIC, state);
	}

	public static void increaseCoin ()
	{
		int coins = PlayerPrefs.GetInt (PREF_KEY_COINS, 0);
		coins++;
		PlayerPrefs.SetInt (PREF_KEY_COINS, coins);
		// Only called when someone has subscribed, since an event with no subscribers is null.
		if (onCoinsChangedListener != null) {
			onCoinsChangedListener (coins);
		}
	}

	public static int getCoins ()
	{
		return PlayerPrefs.GetInt (PREF_KEY_COINS, 0);
	}

	public static void updateCoins (int updateCoin)
	{
		// Adds a delta, which may be negative, and saves it through setCoins so listeners are
		// told.
		setCoins (getCoins () + updateCoin);
	}

	public static void setCoins (int coins)
	{
		PlayerPrefs.SetInt (PREF_KEY_COINS, coins);
		if (onCoinsChangedListener != null) {
			onCoinsChangedListener (coins);
		}
	}

	public static void addListener (OnCoinsChanged listener)
	{
		onCoinsChangedListener += listener;
	}

	public static void removeListener (OnCoinsChanged listener)
	{
		onCoinsChangedListener -= listener;
	}

	public static int getBestRound ()
	{
		return PlayerPrefs.GetInt (PREF_KEY_BEST_ROUND, 0);
	}

	public static void setBestRound (int bestRound)
	{
		PlayerPrefs.SetInt (PREF_KEY_BEST_ROUND, bestRound);
	}

	public static string getSelectedBullet ()
	{
		return PlayerPrefs.GetString (PREF_KEY_SELECTED_BULLET, "Image/l_ball1");
	}

	public static void setSelectedBullet (string bullet)
	{
		PlayerPrefs.SetString (PREF_KEY_SELECTED_BULLET, bullet);
	}

	public static string getSelectedCannon ()
	{
		return PlayerPrefs.GetString (PREF_KEY_SELECTED_CANNON, "Image/l_battery1");
	}

	public static void setSelectedCannon (string cannon)
	{
		PlayerPrefs.SetString (PREF_KEY_SELECTED_CANNON, cannon);
	}

	public static int[] getOwnedProduct ()
	{
		// Owned products are saved as one dot-separated string of indices and parsed here into
		// ints; int.Parse throws if a part is not a number.
		string res = PlayerPrefs.GetString (PREF_KEY_OWNED_PRODUCT, "0.8");
		string[] reses = res.Split ('.');
		int[] reti = new int[reses.Length];
		for (int i = 0; i < reses.Length; i++) {
			reti [i] = int.Parse (reses [i]);
		}
		return reti;
	}

	public static void setOwnedProduct (int index)
	{
		string res = PlayerPrefs.GetString (PREF_KEY_OWNED_PRODUCT, "0.8");
		string[] reses = res.Split ('.');
		for (int i = 0; i < reses.Length; i++) {
			// An index already in the list is not added again. Adding 3 to a list that holds 3
			// leaves it unchanged, while adding 5 appends it after a dot.
			if (reses [i] == (index + string.Empty)) {
				return;
			}
		}
		res = res + "." + index;
		PlayerPrefs.SetString (PREF_KEY_OWNED_PRODUCT, res);
	}

	public static void setIsFirstPlay (bool isFirst)
	{
		PlayerPrefs.SetInt (PREF_KEY_FIRST_PLAY, isFirst ? YES : NO);
	}

	public static bool isFirstPlay ()
	{
		// Reads true until setIsFirstPlay(false) has been saved.
		return PlayerPrefs.GetInt (PREF_KEY_FIRST_PLAY, YES) == YES ? true : false;
	}

	public static void setRated ()
	{
		PlayerPrefs.SetInt (PREF_KEY_RATED, YES);
	}

	public static bool isRated ()
	{
		return PlayerPrefs.GetInt (PREF_KEY_RATED, NO) == YES ? true : false;
	}

}
