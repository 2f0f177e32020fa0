/*
 * Keeps one persistent purchase component that turns Unity IAP subscription state into VIP access
 * and passes purchase results on to ad, game and attribution code. Update polls the codeless IAP
 * listener until it reports initialization with a store controller, and then
 * CheckForVIPSubscription runs once. That check and OnPurchaseComplete share one path:
 * checkIfProductIsAvailableForSubscriptionManager screens the receipt, SubscriptionManager parses
 * it, and the result grants or revokes VIP and may set the SubsPaidOnePeriod preference. The
 * purchase callbacks also hide the panel that EnableIAPLoadingPanel shows, and a no-ads purchase
 * is reported to Tenjin with its Google Play receipt and signature.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;


public class PurchaseHandler : MonoBehaviour 
{
    /// <summary>
    /// Set by the first instance to wake; a later instance destroys its own game object instead of
    /// replacing it.
    /// </summary>
    public static PurchaseHandler Instance;
    /// <summary>
    /// Set once a store controller exists, which stops Update from running the subscription check
    /// again.
    /// </summary>
    public bool InitializationComplete;
    public GameObject IAPLoadingPanel;

    

    public GameObject AndroidReviewPanel;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
        // Keeps this object across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Runs every frame. If the listener reports initialization while its store controller is
        // still null, InitializationComplete stays false and the check is tried again on the next
        // frame.
        if (CodelessIAPStoreListener.initializationComplete && InitializationComplete == false)
            CheckForVIPSubscription();

    }

    /// <summary>
    /// Store-specific extensions, fetched again from the listener's extension provider each time
    /// subscription data is read.
    /// </summary>
    IAppleExtensions m_AppleExtensions;
    IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

    /// <summary>
    /// Scans every product the store controller knows and keeps only purchasable subscriptions that
    /// have a receipt SubscriptionManager can read. The Apple introductory-price JSON for that
    /// store id, if present, goes to SubscriptionManager; otherwise it gets null. An active
    /// subscription grants VIP, and an expired or cancelled one removes it. When neither state
    /// reports True, access is left as it is. With several subscription products, each is applied
    /// in turn, so the last one processed decides.
    /// </summary>
    public void CheckForVIPSubscription()
    {
        if (CodelessIAPStoreListener.initializationComplete)
        {
            if (CodelessIAPStoreListener.Instance.StoreController != null)
            {
                // Set before the extensions are fetched, so Update will not call the check again
                // even if the rest of this pass throws.
                InitializationComplete = true;
                m_AppleExtensions = CodelessIAPStoreListener.Instance.ExtensionProvider.GetExtension<IAppleExtensions>();
                m_GooglePlayStoreExtensions = CodelessIAPStoreListener.Instance.ExtensionProvider.GetExtension<IGooglePlayStoreExtensions>();
                Dictionary<string, string> dicAppleStoreProductMetadata = m_AppleExtensions.GetIntroductoryPriceDictionary();


                Dictionary<string, string> dicGooglePlayStoreProductMetadata = m_GooglePlayStoreExtensions.GetProductJSONDictionary();


                foreach (Product item in CodelessIAPStoreListener.Instance.StoreController.products.all)
                {
                    if (item.availableToPurchase && item.definition.type == ProductType.Subscription)
                    { 
                        if (item.receipt != null)
                        {
                            if (checkIfProductIsAvailableForSubscriptionManager(item.receipt))
                            { 
                                string intro_json = (dicAppleStoreProductMetadata != null && dicAppleStoreProductMetadata.ContainsKey(item.definition.storeSpecificId)) ? dicAppleStoreProductMetadata[item.definition.storeSpecificId] : null;
                                SubscriptionManager p = new SubscriptionManager(item, intro_json);
                                SubscriptionInfo info = p.getSubscriptionInfo();
                                if (info.isSubscribed() == Result.True)
                                {
                                    GiveVIPAccess();
                                }
                                else if (info.isExpired() == Result.True || info.isCancelled() == Result.True)
                                {
                                    //Not subscribed anymore
                                    
                                    TakeAwayVIPAccess();
                                }
                                // A subscribed state that is not a free trial means at least one
                                // period was paid. This is stored as SubsPaidOnePeriod = 1, and
                                // nothing here clears it.
                                if (info.isFreeTrial() == Result.False && info.isSubscribed() == Result.True)
                                {
                                    PlayerPrefs.SetInt("SubsPaidOnePeriod", 1);
                                    
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skips the grant whenever the VIP preference is non-zero; a missing key reads as 0. Otherwise
    /// the ad controller's no-ads VIP purchase runs first, then GameManager applies VIP.
    /// </summary>
    public void GiveVIPAccess()
    {
        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            Singleton<AdController>.Instance.PurchaseNoAdsVIP();

            GameManager.Instance.GiveVIPAccess();
        }
    }

    /// <summary>
    /// Has no preference guard, unlike GiveVIPAccess, so it runs on every check that finds an
    /// expired or cancelled subscription.
    /// </summary>
    public void TakeAwayVIPAccess()
    {
        Debug.Log("取消VIP");
        GameManager.Instance.TakeAwayVIPAccess();
    }


    /// <summary>
    /// Decides whether SubscriptionManager can parse a receipt. The receipt is a JSON wrapper with
    /// Store and Payload fields. A Google Play payload must nest json, then developerPayload, and
    /// that must carry is_free_trial and has_introductory_price_trial. Apple, Amazon and Mac App
    /// Store receipts pass as soon as a payload exists; any other store, or a null payload, returns
    /// false.
    /// </summary>
    private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                case GooglePlay.Name:
                    {
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }
                        // The json field is itself a JSON string, so it is decoded a second time.
                        // The developerPayload inside it is a third JSON string, decoded below.
                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }
                        var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }
                        return true;
                    }
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        return false;
    }

    
    /// <summary>
    /// Hides the loading panel first, then acts on the exact product id. The no-ads id turns ads
    /// off through AdController. The VIP id runs the same receipt screening and grant/revoke steps
    /// as CheckForVIPSubscription, for this product only. After that, the no-ads id is also
    /// reported to Tenjin.
    /// </summary>
    public void OnPurchaseComplete(UnityEngine.Purchasing.Product product)
    {
        DisableIAPLoadingPanel();

        if (product.definition.id == "com.custom.pickmeup.noads")
        {
            Singleton<AdController>.Instance.PurchaseNoAds();
        }


        if (product.definition.id == "com.custom.pickmeup.vip")
        {
            m_AppleExtensions = CodelessIAPStoreListener.Instance.ExtensionProvider.GetExtension<IAppleExtensions>();
            m_GooglePlayStoreExtensions = CodelessIAPStoreListener.Instance.ExtensionProvider.GetExtension<IGooglePlayStoreExtensions>();
            Dictionary<string, string> dicAppleStoreProductMetadata = m_AppleExtensions.GetIntroductoryPriceDictionary();


            Dictionary<string, string> dicGooglePlayStoreProductMetadata = m_GooglePlayStoreExtensions.GetProductJSONDictionary();
            
            if (product.receipt != null)
            {
                if (checkIfProductIsAvailableForSubscriptionManager(product.receipt))
                {
                    string intro_json = (dicAppleStoreProductMetadata != null && dicAppleStoreProductMetadata.ContainsKey(product.definition.storeSpecificId)) ? dicAppleStoreProductMetadata[product.definition.storeSpecificId] : null;
                    SubscriptionManager p = new SubscriptionManager(product, intro_json);
                    SubscriptionInfo info = p.getSubscriptionInfo();

                    
                    if (info.isSubscribed() == Result.True)
                    {
                        GiveVIPAccess();
                    }
                    else if (info.isExpired() == Result.True || info.isCancelled() == Result.True)
                    {
                        //Not subscribed anymore
                      
                        TakeAwayVIPAccess();
                    }
                    if (info.isFreeTrial() == Result.False && info.isSubscribed() == Result.True)
                    {
                        PlayerPrefs.SetInt("SubsPaidOnePeriod", 1);
                        
                    }
                }
            }
        }

        if (product.definition.id == "com.custom.pickmeup.noads")
        {
            string skuDetailsString = product.metadata.localizedPriceString;
            string CurrencyCode = product.metadata.isoCurrencyCode;
            var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(product.receipt);
            // Stops without reporting when the receipt cannot be decoded as JSON.
            if (receipt_wrapper == null)
            {
                return;
            }
            var payload = (string)receipt_wrapper["Payload"]; // For Google Play Store
            string productId = product.definition.id;

            double d = 0;
            // When the localized price string does not parse as a number, TryParse leaves d at 0
            // and that value is reported.
            double.TryParse(skuDetailsString, out d);

            // The payload is decoded again to get the Google Play json receipt and signature that
            // Tenjin takes.
            var Payload = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
            string Receipt = (string)Payload["json"];
            string Signature = (string)Payload["signature"];

            // The quantity is always 1.
            CompletedAndroidPurchase(productId, CurrencyCode, 1, d, Receipt, Signature);
        }
    }

    //谷歌支付分析
    private static void CompletedAndroidPurchase(string ProductId, string CurrencyCode,  int Quantity, double UnitPrice, string Receipt, string Signature)
    {
        // An Android transaction goes to Tenjin with no transaction id, plus the Google receipt
        // and its signature.
        var client = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
        client.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
    }

    /// <summary>
    /// The iOS form passes a transaction id and receipt, with a null signature.
    /// </summary>
    private static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
    {
        var client = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

        client.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
    }

    /// <summary>
    /// Only hides the loading panel and logs; VIP and ad state stay as they were.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        DisableIAPLoadingPanel();
        Debug.Log("Purchase Failed");
    }

    /// <summary>
    /// Both purchase callbacks hide this panel again.
    /// </summary>
    public void EnableIAPLoadingPanel()
    {
        IAPLoadingPanel.SetActive(true);
    }

    public void DisableIAPLoadingPanel()
    {
        IAPLoadingPanel.SetActive(false);
    }

    public void OpenAndroidReviewPanel()
    {
        AndroidReviewPanel.SetActive(true);
    }

}
