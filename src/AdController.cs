/*
 * Connects the game to the MaxSdk ad plugin. Start subscribes to the SDK and remote-config events
 * and then initializes the SDK. The init callback loads an interstitial and a rewarded ad, and
 * shows a bottom banner unless the NoAds pref is set. Each hidden interstitial starts the next
 * load, so one stays queued. A no-ads purchase is stored in PlayerPrefs and hides the banner; it
 * blocks interstitials but does not block rewarded ads.
 */
using UnityEngine;

public class AdController : Singleton<AdController>
{
    public static bool isGameLoaded;
    public string SdkKey = "YOUR_MAX_SDK_KEY";
    public string InterstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public string RewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
    public string BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
    public bool showingRewardedVideo;
    public bool showingInterestitial;
    [Header("Remote Config")]
    public bool DifferentRuleApplied;
    public float IntrestitialDelay = 30;

    void Start()
    {
        // Handlers are attached before InitializeSdk, so the initialization event cannot fire
        // before anything is listening.
        MaxSdkCallbacks.OnSdkInitializedEvent += OnSdkInitialized;
        MaxSdkCallbacks.OnInterstitialHiddenEvent += OnInterstitialHidden;
        FirebaseController.OnFirebaseRemoteConfigServiceReady += OnRemoteConfigReady;
        MaxSdk.SetSdkKey(SdkKey);
        MaxSdk.InitializeSdk();
        Singleton<FirebaseController>.Instance.EnableFireBaseOnDelay();
    }

    void OnSdkInitialized(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        MaxSdk.LoadInterstitial(InterstitialAdUnitId);
        MaxSdk.LoadRewardedAd(RewardedAdUnitId);
        // GetInt returns 0 for a key that was never saved, so a fresh install gets the banner.
        if (PlayerPrefs.GetInt("NoAds") == 0)
        {
            MaxSdk.CreateBanner(BannerAdUnitId, MaxSdkBase.BannerPosition.BottomCenter);
            MaxSdk.ShowBanner(BannerAdUnitId);
        }
    }

    void OnInterstitialHidden(string adUnitId)
    {
        showingInterestitial = false;
        MaxSdk.LoadInterstitial(InterstitialAdUnitId);
    }

    void OnRemoteConfigReady()
    {
        // The current inspector values serve as defaults, so a missing remote key leaves each
        // setting unchanged.
        DifferentRuleApplied = FirebaseController.remoteConfig.GetBoolean("DifferentRuleApplied", DifferentRuleApplied);
        IntrestitialDelay = (float)FirebaseController.remoteConfig.GetDouble("IntrestitialDelay", IntrestitialDelay);
    }

    public bool isRewardedAvailable()
    {
        return MaxSdk.IsRewardedAdReady(RewardedAdUnitId);
    }

    public bool isInterstitialAvailable()
    {
        return PlayerPrefs.GetInt("NoAds") == 0 && MaxSdk.IsInterstitialReady(InterstitialAdUnitId);
    }

    // The play timer counts again from each interstitial.
    public void ShowInterstitial()
    {
        if (isInterstitialAvailable())
        {
            showingInterestitial = true;
            TimerManager.Instance.AdTimer = 0;
            MaxSdk.ShowInterstitial(InterstitialAdUnitId);
        }
    }

    public void RemoveBannerAd()
    {
        MaxSdk.HideBanner(BannerAdUnitId);
    }

    public void PurchaseNoAds()
    {
        PlayerPrefs.SetInt("NoAds", 1);
        RemoveBannerAd();
    }

    public void PurchaseNoAdsVIP()
    {
        PurchaseNoAds();
    }
}
