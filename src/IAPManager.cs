using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public List<IAPItem> iapItems;
    public static IAPManager instance;
    static IAPManager()
    {
        var go = new GameObject("IAP");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<IAPManager>();
        try
        {
            string fileContent = Resources.Load<TextAsset>("IAPProduct").text;
            instance.iapItems = JsonUtility.FromJson<IAPItems>(fileContent).data;
        }
        catch (Exception e)
        {
            Debug.LogError("load IAP products error:" + e.StackTrace);
        }
    }

    public void init()
    {

    }
    void Start()
    {
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {

        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (IAPItem iap in iapItems)
        {
            builder.AddProduct(iap.productID, iap.productType);
        }

        UnityPurchasing.Initialize(this, builder);

    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyProductByID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {

                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.LogError("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
    }
    //支付成功
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        IAPItem iapItem = null;
        foreach (IAPItem iap in iapItems)
        {
            if (String.Equals(args.purchasedProduct.definition.id, iap.productID, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                iapItem = iap;
            }
        }

        if (iapItem.productType == ProductType.Consumable)
        {
            ShareUtils.updateCoins(iapItem.value);
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("id", iapItem.productID);
            Umeng.Analytics.Event("411", map);
            EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Publish(iapItem);
        }
        else if (iapItem.productType == ProductType.NonConsumable)
        {
            if (iapItem.productID == "201707060303sku04")
            {
                //if buy ads to iap, current solution is let ads act as the same role of ads.
                Ads.instance.setNoAds();
                ShareUtils.HAS_ADS = 0;
                Umeng.Analytics.Event("100");
            }

            EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Publish(iapItem);
            
            return PurchaseProcessingResult.Pending;
        }
        else if (iapItem.productType == ProductType.Subscription)
        {
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        EventService.Instance.GetEvent<Messages.PURCHASE_FAIL>().Publish();
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
