/*
 * Runs one play session. Start sizes the board through CellsManager.Init, then either restores a
 * saved run or starts a fresh level, and finally wires up the pause and game-over menus.
 * LoadNextLevel advances the round, notifies the ground, top bar, cannon and grid in that order,
 * and saves the round and cannon state. GameOver stores a flag in PlayerPrefs that makes the next
 * Start begin fresh. The rewarded continue button instead clears that flag and trims the saved
 * board before reloading the scene. Time.timeScale doubles as both the pause state and the
 * speed-up state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;

/**
 * 除了UI外涉及游戏的业务都放在这里，方便查阅
 * 暂时只管理命令过程，计算过程另外分类
 */
public class GameManager : BaseBehaviour
{
	public GameObject BulletPref;
	public GameObject CellBlockPrefab;
	public GameObject CellNewBulletPrefab;
	public GameObject CellSuperLaserPrefab;
	public GameObject CellNewCoinPrefab;
	public GameObject CellBoomPrefab;
	public GameObject CellBlackHolePrefab;
	public GameObject CellWormHolePrefab;
	public GameObject speedupGO;

	/// <summary>
	/// Round number: it starts at 1, can be replaced from the save, and rises by one per level;
	/// analytics, best round and the guide read it.
	/// </summary>
	[HideInInspector]
	public int CurrentRound { set; get; }

	public GameObject GuideImage;
	public Text GuideText;
	public Ground Ground;
	public Text LevelText;
	public GameObject TopBarPanel;

	/// <summary>
	/// Set in Awake, so Instance is null until this manager has awoken.
	/// </summary>
	static GameManager instance;

	public static GameManager Instance {
		get{ return instance; }
	}

	/// <summary>
	/// The flag is stored as an int; a missing key reads as GAME_OVER, so a first launch starts
	/// fresh.
	/// </summary>
	private const string PREF_KEY_GAMEOVER = "Progress_GameOver";
	public const string PREF_KEY_COINS = "Progress_Coins";
	public const string PREF_KEY_PROGRESS_GAMEINFO = "Progress_Gameinfo";
	private const int GAME_OVER = 1;
	private const int GAME_NOT_OVER = 0;

	
	private bool isPaused;

	/// <summary>
	/// Kept through a pause so that resuming restores the speed-up time scale.
	/// </summary>
	private bool isSpeedUp;
	
	private bool isGameOver;

	private BaseMenu menuPause;
	private GameOverMenu menuGameOver;
	private CommentMenu commentMenu;
	
	
	void Awake()
	{
		instance = this;
	
		// Paired with the unsubscribe in OnDestroy, so a destroyed manager stops receiving reward
		// events.
		Ads.instance.onRewardEvent += onRewardListener;
	}
	
	void OnDestroy()
	{
		Ads.instance.onRewardEvent -= onRewardListener;
	}
	
	/// <summary>
	/// Makes only rewards started from the continue button resume the run; showRated is static, so
	/// the rating prompt shows at most once per process.
	/// </summary>
	private bool clickReward = false;
	private static bool showRated;

	private void onRewardListener(int pluginIndex, string eventName, Reward args) {
		if (eventName == "onADReward") {
			if(clickReward) {
				clickReward = false;
				// Clears the flag so the reloaded scene restores the run, with the board trimmed
				// by ResetProgress; the round and cannon state come from the last save, because
				// saves are skipped after GameOver.
				setTimeScaleNormal();
				PlayerPrefs.SetInt(PREF_KEY_GAMEOVER, GAME_NOT_OVER);
				CellsManager.Instance.ResetProgress();
				SceneManager.LoadScene("scence1");
			}
		}
	}
	
	void Start()
	{
		dismissSpeedUp();
		CurrentRound = 1;
		// Must run before any loading, because restoring cells needs the slot positions it builds.
		CellsManager.Instance.Init(CellBlockPrefab, CellNewBulletPrefab, CellSuperLaserPrefab, CellNewCoinPrefab, CellBoomPrefab, CellBlackHolePrefab, CellWormHolePrefab);



		if (PlayerPrefs.GetInt(PREF_KEY_GAMEOVER, GAME_OVER) == GAME_NOT_OVER) {
			// Restores the round and cannon before the board.
			LoadProgress();
			CellsManager.Instance.LoadProgress();
			TopBar.Instance.LoadNextLevel();
		} else {
			// A fresh start generates the first level, then marks the run not over and saves.
			CellsManager.Instance.LoadNextLevel();
			PlayerPrefs.SetInt(PREF_KEY_GAMEOVER, GAME_NOT_OVER);
			SaveProgress();
		}

		menuPause = MenuFactory.getMenu("GamePause");
		menuPause.init(gameObject);
		menuPause.setOnclickListener(OnMenuPause);

		menuGameOver = (GameOverMenu) MenuFactory.getMenu("GameOver");
		menuGameOver.init(gameObject);
		menuGameOver.setOnclickListener(OnMenuGameOver);
		
		EnableGuideAnim();
		ShowGuideTextSlide();
		
		Umeng.GA.StartLevel(CurrentRound + "");
	}

	private void EnableGuideAnim()
	{
		if (CurrentRound == 1) {
			GuideImage.SetActive(true);
		}
	}
	
	public void DisableGuideAnim()
	{
		GuideImage.SetActive(false);
	}

	private void ShowGuideTextSlide()
	{
		if (CurrentRound == 1) {
			GuideText.enabled = true;
			GuideText.text = MutiLanguage.getInstance().GetValue("guide_slide");
		}
	}

	/// <summary>
	/// Only on round 1, and the text is hidden again after a 3-second delay.
	/// </summary>
	public void ShowGuideTextFailed()
	{
		if (CurrentRound == 1) {
			GuideText.text = MutiLanguage.getInstance().GetValue("guide_failed");

			StartCoroutine(DelayToInvoke.DelayToInvokeDo(() => {
				DisableGuideText();
			}, 3f));
		}
	}

	private void DisableGuideText()
	{
		GuideText.enabled = false;
	}

	void Update()
	{
		menuGameOver.updateVideoStatus();
	}

	/**
	 * 将一关中生成的或者被破坏的物体，或者移动的物体清理完毕
	 * 请求生成下一关
	 */
	public void LoadNextLevel()
	{
		// Cells are notified last, since CellsManager may end the game; the save below is then
		// skipped, and the board's own save runs later, after the move delay.
		setTimeScaleNormal();
		dismissSpeedUp();
		Umeng.GA.FinishLevel(CurrentRound + "");
		CurrentRound++;
		Umeng.GA.StartLevel(CurrentRound + "");

		PlayerPrefs.SetInt(PREF_KEY_GAMEOVER, GAME_NOT_OVER);
		
		int bestRound = ShareUtils.getBestRound();
		if (bestRound < Instance.CurrentRound) {
			ShareUtils.setBestRound(Instance.CurrentRound);
		}

		Ground.loadNextLevel();

		TopBar.Instance.LoadNextLevel();
		Cannon.Instance.LoadNextLevel();

		CellsManager.Instance.LoadNextLevel();

		LevelText.text = CurrentRound.ToString();

		if(!IsGameOver()) {
			SaveProgress();
		}
	}

	public void GameOver()
	{
		Umeng.GA.FailLevel(CurrentRound + "");

		// Marks the run as over here and in PlayerPrefs, so the next Start begins fresh unless a
		// rewarded continue clears the flag.
		Ads.instance.showInterstitial();

		dismissSpeedUp();
		
		setTimeScaleNormal();
		
		isGameOver = true;
		
		LevelText.text = "Game Over";

		

		SocialHelper.submitLeaderboardScore(CurrentRound);
		
		PlayerPrefs.SetInt(PREF_KEY_GAMEOVER, GAME_OVER);
		
		menuGameOver.show();

        menuGameOver.SetRound();

		// Prompts for a rating once the round reaches the threshold, if this process has not shown
		// it yet and the player has not already rated.
		if (CurrentRound >= Configration.ShowRateLevel && !showRated && !ShareUtils.isRated()) {
			commentMenu = (CommentMenu) MenuFactory.getMenu("Comment");
			commentMenu.init(gameObject);
			commentMenu.show();
			showRated = true;
		}
	}

	public void IncreaseCoin()
	{
		ShareUtils.increaseCoin();
	}

	public void SetPaused()
	{
		Umeng.Analytics.Event("26");

		AudioManager.Instance.PlayClick();
		
		menuPause.show();
		

		
		// A time scale of 0 stops all time-scaled motion; isSpeedUp is left as it is, so
		// continuing can restore it.
		Time.timeScale = 0;
	}
	
	public void SaveProgress()
	{
		// Saved under its own key, apart from the board snapshot.
		ProgressGame progress = new ProgressGame ();

		progress.shootPos = Cannon.Instance.GetShootPos ();
		progress.bulletCount = Cannon.Instance.GetBulletCount ();

		progress.currentLevel = CurrentRound;//持久化当前关卡

		string progressJson = JsonUtility.ToJson (progress);

		PlayerPrefs.SetString (PREF_KEY_PROGRESS_GAMEINFO, progressJson);
	}

	public void LoadProgress()
	{
		var progressJson = PlayerPrefs.GetString(PREF_KEY_PROGRESS_GAMEINFO, string.Empty);
		// With no save, CurrentRound keeps the 1 set in Start.
		if (progressJson.Length == 0) {
			return;
		}

		var progress = JsonUtility.FromJson<ProgressGame> (progressJson);

		CurrentRound = progress.currentLevel;//加载当前关卡数
		
		Cannon.Instance.LoadProgress (progress.shootPos, progress.bulletCount);
	}

	public bool IsGameOver()
	{
		return isGameOver;
	}

	public void speedup() {
		AudioManager.Instance.PlayClick();
		
		Time.timeScale = Configration.SpeedUp;
		
		isSpeedUp = true;
	}
	
	public void setTimeScaleNormal() {
		Time.timeScale = 1;
		
		isSpeedUp = false;
	}
	
	public void showSpeedUp()
	{
		// Shows the button after a delay; dismissSpeedUp cancels any pending call, so a level
		// change or game over before then keeps it hidden.
		Invoke("showSpeedUpReal", Configration.SpeedUpShowTime);
	}

	private void dismissSpeedUp()
	{
		speedupGO.SetActive(false);
		CancelInvoke("showSpeedUpReal");
	}

	private void showSpeedUpReal()
	{
		speedupGO.SetActive(true);
	}

	private void OnMenuPause(GameObject btnObject) {
		// Buttons are matched by GameObject name, so the names must stay exactly as written here.
		switch (btnObject.name) {
			case "btn_continue":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("21");

				if (isSpeedUp) {
					speedup();
				} else {
					setTimeScaleNormal();
				}
					
					menuPause.hide();
				
				break;

			case "btn_restart":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("22");
				
				setTimeScaleNormal();
				// Restarting marks the run over so Start begins fresh; going home leaves the flag
				// alone, so the run is restored later.
				PlayerPrefs.SetInt(PREF_KEY_GAMEOVER, GAME_OVER);
				SceneManager.LoadScene("scence1");

				break;

			case "btn_home":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("23");
				

				setTimeScaleNormal();
				SceneManager.LoadScene("Home");
				break;
		}
	}

	private void OnMenuGameOver(GameObject btnObject)
	{
		switch (btnObject.name) {
			case "btn_restart":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("31");

				setTimeScaleNormal();
				SceneManager.LoadScene("scence1");

				break;

			case "btn_home":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("33");

				setTimeScaleNormal();
				SceneManager.LoadScene("Home");
				break;

			case "btn_continue":
				AudioManager.Instance.PlayClick();

				Umeng.Analytics.Event("36");

				// The run resumes only when the reward event arrives in onRewardListener.
				clickReward = true;

				Ads.instance.showRewardVideo();

				break;
		}
	}

	/// <summary>
	/// Runs as a coroutine on this manager so that CellsManager, which is not a MonoBehaviour, can
	/// schedule delayed work.
	/// </summary>
	public void delayToExecute(System.Action action, float delaySeconds)
	{
		StartCoroutine (DelayToInvoke.DelayToInvokeDo (action, delaySeconds));
	}
}
