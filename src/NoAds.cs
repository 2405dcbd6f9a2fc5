/*
 * Runs a purchase button for one fixed product ID. A click logs an event and starts that purchase.
 * A successful purchase published through EventService sets ShareUtils.HAS_ADS to 0 and swaps the
 * button sprite.
 */
using UnityEngine.UI;
using UnityEngine;

public class NoAds : MonoBehaviour {
    public bool isHome = false;
    private Sprite noAdsSp;
    private void Awake()
    {
        noAdsSp = Resources.Load<Sprite>("Image/m_ads");
        //添加购买成功回调
        EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Subscribe(onPurchaseSuccess);
    }

    private void OnDestroy()
    {
        //移除回调函数
        EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Unsubscribe(onPurchaseSuccess);
    }


    // Use this for initialization
    void Start () {
        transform.gameObject.GetComponent<Button>().onClick.AddListener(() => { onClick(); });
        refreshAdsState();
    }
	
	// Update is called once per frame
	void Update () {

    }

    private void onClick()
    {
        Umeng.Analytics.Event(isHome ? "16" : "24");
        AudioManager.Instance.PlayClick();
        IAPManager.instance.BuyProductByID("201707060303sku04");
    }

    private void onPurchaseSuccess(IAPItem product)
    {
        // The same event also carries other purchases, and this handler ignores them.
        if (product.productID == "201707060303sku04")
        {
            ShareUtils.HAS_ADS = 0;
            refreshAdsState();
        }
    }

    /// <summary>
    /// refresh ads button with bought
    /// </summary>
    private void refreshAdsState()
    {
        // Only the bought state changes the image; otherwise the button keeps its default sprite.
        if (ShareUtils.HAS_ADS == 0)
        {
            gameObject.GetComponent<Image>().overrideSprite = noAdsSp;
        }
    }
}
