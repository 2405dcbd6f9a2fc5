/*
 * Controls the home screen. On the first load of the scene in the process it starts remote
 * configuration, purchasing and analytics. On every load it builds the home menu, routes its
 * button clicks through OnClick, and marks the ads and music buttons as being on the home screen.
 * A click logs an analytics event and plays a click sound, then loads the game scene, opens the
 * leaderboard or a store page, or shows a popup prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using CallBack;
using ElteLin.UnitySocialPlay;

public class Home : BaseBehaviour
{
    public GameObject shop;
    public GameObject guide;
    public GameObject setting;
    GameObject shopInstance;
    GameObject guideInstance;
    GameObject settingInstance;
    BaseMenu mHomeMenu;
    /// <summary>
    /// Static, so it survives scene reloads and the one-time setup in Start runs once per process.
    /// </summary>
    private static bool inited;
    void Awake () {
        Application.targetFrameRate = 60;
        AndroidAudioManager.instance.init();
	}

    void Start()
    {
        if (inited == false)
        {
            AdsRemoteConfig.instance.begin();
            ConfigrationRemote.instance.begin();
            IAPManager.instance.init();

            ////umeng
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "taptap");
            inited = true;
        }
        // The menu is rebuilt on every Start, because Start runs each time the home scene loads.
        mHomeMenu = MenuFactory.getMenu("Home");
        mHomeMenu.init(gameObject);
        mHomeMenu.setOnclickListener(OnClick);
        mHomeMenu.show();


        GameObject go_noAds = GameObject.Find("btn_no_ads");
        // isHome decides which analytics event ids these buttons report.
        go_noAds.GetComponent<NoAds>().isHome = true;

        GameObject go_music = GameObject.Find("btn_music");
        go_music.GetComponent<Music>().isHome = true;


        // Social sign-in runs after a 1.2 second delay instead of during scene start.
        StartCoroutine(DelayToInvoke.DelayToInvokeDo(() =>
        {
            SocialPlay.instance.Authenticate();
        }, 1.2f));
    }

    void OnClick(GameObject btnObject) {
        // Dispatch is by GameObject name, so renaming a button in the scene silently disables its
        // case.
        switch (btnObject.name) {
            case "btn_play":

                Umeng.Analytics.Event("11");
                AudioManager.Instance.PlayClick();
                SceneManager.LoadScene("scence1");
                break;
            case "btn_guide":
                Umeng.Analytics.Event("14");
                AudioManager.Instance.PlayClick();
                // Each popup is instantiated on its first click and kept, so later clicks only
                // reactivate the existing instance.
                if (guideInstance == null)
                {
                    guideInstance = Instantiate(guide);
                    // The canvas renders through the main camera on the Forground sorting layer at
                    // order 13; the shop and settings popups repeat the same setup.
                    guideInstance.GetComponent<Canvas>().worldCamera = Camera.main;
                    guideInstance.GetComponent<Canvas>().sortingLayerName = "Forground";
                    guideInstance.GetComponent<Canvas>().sortingOrder = 13;
                }
                guideInstance.SetActive(true);
                break;
            case "btn_shop":
                Umeng.Analytics.Event("13");
                AudioManager.Instance.PlayClick();
                if (shopInstance == null)
                {
                    shopInstance = Instantiate(shop);
                    shopInstance.GetComponent<Canvas>().worldCamera = Camera.main;
                    shopInstance.GetComponent<Canvas>().sortingLayerName = "Forground";
                    shopInstance.GetComponent<Canvas>().sortingOrder = 13;
                }
                shopInstance.SetActive(true);
                break;
            case "btn_range":
                AudioManager.Instance.PlayClick();
                Umeng.Analytics.Event("15");
                SocialHelper.showLeaderBoard();
                break;
            case "btn_rate":
                Umeng.Analytics.Event("12");
                AudioManager.Instance.PlayClick();
                // On platforms other than Android and iPhone, the rate button only logs the event
                // and plays the click.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.solvario.laservsblock");
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL("https://itunes.apple.com/us/app/msi-farm/id907266549?l=zh&ls=1&mt=8");
                }
                break;
            case "btn_setting":
                AudioManager.Instance.PlayClick();
                Umeng.Analytics.Event("18");
                if (settingInstance == null)
                {
                    settingInstance = Instantiate(setting);
                    settingInstance.GetComponent<Canvas>().worldCamera = Camera.main;
                    settingInstance.GetComponent<Canvas>().sortingLayerName = "Forground";
                    settingInstance.GetComponent<Canvas>().sortingOrder = 13;              
                }
                settingInstance.SetActive(true);
                break;
        }
    }

}
