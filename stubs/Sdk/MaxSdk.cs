// Stand-in of the AppLovin MAX ad SDK for running the game headless; not the SDK.
// Init answers on a later frame; loaded ads become ready on a later frame; a shown interstitial is hidden 1 s of game time later.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MaxSdkBase
{
    public enum ConsentDialogState { Unknown, Applies, DoesNotApply }

    public enum BannerPosition { TopCenter, BottomCenter }

    public class SdkConfiguration
    {
        public ConsentDialogState ConsentDialogState;
    }
}

public class MaxSdk : MaxSdkBase
{
    /// <summary>
    /// The stub alone has this field; it sets the consent dialog state reported at init, which the
    /// real SDK works out itself.
    /// </summary>
    public static bool ConsentApplies;
    static string sdkKey;
    static bool initialized;
    static HashSet<string> readyInterstitials;
    static HashSet<string> readyRewarded;

    static HashSet<string> Interstitials => readyInterstitials ??= new HashSet<string>();
    static HashSet<string> Rewarded => readyRewarded ??= new HashSet<string>();

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
        EngineHost.Print("[MAX] SetSdkKey " + key);
    }

    public static void InitializeSdk()
    {
        EngineHost.Print("[MAX] InitializeSdk" + (sdkKey == null ? " (no sdk key set)" : ""));
        EngineHost.Later(() =>
        {
            initialized = true;
            var config = new SdkConfiguration { ConsentDialogState = ConsentApplies ? ConsentDialogState.Applies : ConsentDialogState.DoesNotApply };
            EngineHost.Print("[MAX] SDK initialized, consent dialog state " + config.ConsentDialogState);
            MaxSdkCallbacks.RaiseSdkInitialized(config);
        });
    }

    public static void LoadInterstitial(string adUnitId)
    {
        if (!Loadable("interstitial", adUnitId)) return;
        EngineHost.Later(() =>
        {
            Interstitials.Add(adUnitId);
            EngineHost.Print("[MAX] interstitial loaded " + adUnitId);
        });
    }

    public static bool IsInterstitialReady(string adUnitId)
    {
        return initialized && adUnitId != null && Interstitials.Contains(adUnitId);
    }

    public static void ShowInterstitial(string adUnitId)
    {
        if (!IsInterstitialReady(adUnitId))
        {
            EngineHost.Print("[MAX] ShowInterstitial " + adUnitId + ": not ready, not shown");
            return;
        }
        Interstitials.Remove(adUnitId);
        EngineHost.Print("[MAX] ShowInterstitial " + adUnitId + ": showing");
        AfterSeconds(1f, () =>
        {
            EngineHost.Print("[MAX] interstitial hidden " + adUnitId);
            MaxSdkCallbacks.RaiseInterstitialHidden(adUnitId);
        });
    }

    public static void LoadRewardedAd(string adUnitId)
    {
        if (!Loadable("rewarded ad", adUnitId)) return;
        EngineHost.Later(() =>
        {
            Rewarded.Add(adUnitId);
            EngineHost.Print("[MAX] rewarded ad loaded " + adUnitId);
        });
    }

    public static bool IsRewardedAdReady(string adUnitId)
    {
        return initialized && adUnitId != null && Rewarded.Contains(adUnitId);
    }

    /// <summary>
    /// Banner calls only print; unlike the real SDK, nothing is created, placed or shown.
    /// </summary>
    public static void CreateBanner(string adUnitId, BannerPosition position)
    {
        EngineHost.Print("[MAX] CreateBanner " + adUnitId + " at " + position);
    }

    public static void ShowBanner(string adUnitId)
    {
        EngineHost.Print("[MAX] ShowBanner " + adUnitId);
    }

    public static void HideBanner(string adUnitId)
    {
        EngineHost.Print("[MAX] HideBanner " + adUnitId);
    }

    static bool Loadable(string kind, string adUnitId)
    {
        if (!initialized || adUnitId == null)
        {
            EngineHost.Print("[MAX] load " + kind + " " + adUnitId + " ignored: " + (initialized ? "no ad unit id" : "SDK not initialized"));
            return false;
        }
        EngineHost.Print("[MAX] load " + kind + " " + adUnitId);
        return true;
    }

    static void AfterSeconds(float seconds, Action action)
    {
        float end = Time.time + seconds;
        Action poll = null;
        poll = () =>
        {
            if (Time.time >= end) action();
            else EngineHost.Later(poll);
        };
        EngineHost.Later(poll);
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;
    public static event Action<string> OnInterstitialHiddenEvent;

    internal static void RaiseSdkInitialized(MaxSdkBase.SdkConfiguration config) => OnSdkInitializedEvent?.Invoke(config);
    internal static void RaiseInterstitialHidden(string adUnitId) => OnInterstitialHiddenEvent?.Invoke(adUnitId);
}
