// Rule tests: the rules and branches the features rest on, each driven through the game's own code
// as the start joins it, or on the game's class directly where the rule is a pure method.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class RuleTests : Play
{
    const string InterstitialShown = "[MAX] ShowInterstitial YOUR_INTERSTITIAL_AD_UNIT_ID: showing";

    // Plays a fresh level 1 (one passenger, no traffic): pick-up, then holds until the finish.
    // beforeDrop runs once the passenger is in the car; atFinish runs on the frame the level
    // completes, before the game-over panel applies its rules 1.6 s later.
    static void DriveLevel1(Action beforeDrop = null, Action atFinish = null)
    {
        Do("hold 1.5", "wait 3", "hold 1", "wait 3");
        beforeDrop?.Invoke();
        TargetWalker car = Get<GameManager>().Car;
        EngineHost.PointerDown("GameCanvas");
        for (int i = 0; i < 500 && !car.LevelComplete; i++)
        {
            EngineHost.Run(0.02f);
        }
        EngineHost.PointerUp("GameCanvas");
        Assert.True(car.LevelComplete, "level 1 did not finish");
        atFinish?.Invoke();
        Do("wait 3");
    }

    // The fare of level 1's only drop, which is also the run's cash and, on a fresh save, the saved cash.
    static int Level1Fare(int vip, bool monument)
    {
        ToGame(("VIP", vip));
        DriveLevel1(beforeDrop: () =>
        {
            if (monument)
            {
                Get<LastDestinationControl>().FinalorNormal = 1;
            }
        });
        int run = Get<GameCanvasControl>().CashCollectedInThisRun;
        Assert.Equal(run, PlayerPrefs.GetInt("Cash"));
        return run;
    }

    // Fares: 20-44 per drop, x2 with VIP, x3 (not x2x3) for the last passenger at a city monument.
    [Theory]
    [InlineData(1, false, 2)]
    [InlineData(0, true, 3)]
    [InlineData(1, true, 3)]
    public void DropFareIsMultipliedForVipOrMonument(int vip, bool monument, int multiplier)
    {
        int fare = Level1Fare(0, false);
        Assert.InRange(fare, 20, 44);
        Assert.Equal(multiplier * fare, Level1Fare(vip, monument));
    }

    // The interstitial at game over: normal rule AdTimer >= 10 or 2+ games this session;
    // remote rule AdTimer >= IntrestitialDelay only; NoAds stops it.
    [Theory]
    [InlineData(false, 10f, 0, 0, true)]    // 10 s of play
    [InlineData(false, 9.9f, 1, 0, false)]  // under 10 s and under 2 games
    [InlineData(false, 0f, 2, 0, true)]     // 2 games this session
    [InlineData(true, 29f, 2, 0, false)]    // remote rule: under its 30 s delay, games don't count
    [InlineData(true, 30f, 0, 0, true)]     // remote rule: at its delay
    [InlineData(false, 60f, 2, 1, false)]   // no ads bought
    public void InterstitialAfterRunFollowsTheRule(bool remoteRule, float adTimer, int sessionGames, int noAds, bool shown)
    {
        ToGame(("NoAds", noAds));
        DriveLevel1(atFinish: () =>
        {
            AdController ads = Singleton<AdController>.Instance;
            ads.DifferentRuleApplied = remoteRule;
            ads.IntrestitialDelay = 30;
            TimerManager.Instance.AdTimer = adTimer;
            DeviceSupport.Instance.GamesPlayed = sessionGames;
        });
        Assert.True(Shown("LevelCompleteButton"));
        Assert.Equal(shown, Printed(InterstitialShown));
        if (!shown)
        {
            Assert.False(Printed("ShowInterstitial"));
        }
    }

    // Coming back from 60 s or more in the background shows an interstitial, unless NoAds.
    [Theory]
    [InlineData(61, 0, true)]
    [InlineData(59, 0, false)]
    [InlineData(61, 1, false)]
    public void InterstitialOnReturnFromBackground(int seconds, int noAds, bool shown)
    {
        ToGame(("NoAds", noAds));
        Assert.False(Printed("ShowInterstitial"));
        Do("pause " + seconds, "wait 0.1");
        Assert.Equal(shown, Printed(InterstitialShown));
    }

    // The rating prompt on the level complete tap: every 10th game, online, at most 3 times,
    // not after a review; the 10th game at session game 4 defers it, and the deferred prompt
    // opens on the next tap.
    [Theory]
    [InlineData(9, 0, 2, 0, true, false, 3, false)]   // 10th game, shown twice before: opens
    [InlineData(14, 0, 0, 0, true, false, 0, false)]  // 15th game
    [InlineData(9, 0, 3, 0, true, false, 3, false)]   // shown 3 times already
    [InlineData(9, 0, 0, 1, true, false, 0, false)]   // review given
    [InlineData(9, 0, 0, 0, false, false, 0, false)]  // offline
    [InlineData(9, 3, 0, 0, true, false, 0, true)]    // 10th game at session game 4: deferred
    [InlineData(10, 0, 0, 0, true, true, 1, false)]   // deferred before: opens on the 11th
    public void RatingPromptOnLevelCompleteTap(int gamesBefore, int sessionGamesBefore, int appearedBefore, int reviewGiven,
        bool online, bool deferredBefore, int appearedAfter, bool deferredAfter)
    {
        ToGame(("GamesPlayed", gamesBefore), ("AndroidReviewAppearNum", appearedBefore), ("AndroidReviewGiven", reviewGiven));
        DeviceSupport.Instance.GamesPlayed = sessionGamesBefore;
        DeviceSupport.Instance.showRateOnNextSession = deferredBefore;
        DriveLevel1();
        Assert.Equal(gamesBefore + 1, PlayerPrefs.GetInt("GamesPlayed"));
        Assert.Equal(sessionGamesBefore + 1, DeviceSupport.Instance.GamesPlayed);
        if (!online)
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        Do("click LevelCompleteButton", "wait 0.5");
        Assert.Equal(appearedAfter, PlayerPrefs.GetInt("AndroidReviewAppearNum"));
        Assert.Equal(deferredAfter, DeviceSupport.Instance.showRateOnNextSession);
    }

    // A garage swipe (opened at the first section, or at the VIP one after a new VIP): short
    // ones move one section, clamped at both ends; long ones pick the section the scroll lies in;
    // the garage then snaps there.
    [Theory]
    [InlineData(0, -100, 1)]
    [InlineData(0, 100, 0)]
    [InlineData(1, -100, 3)]
    [InlineData(0, -700, 1)]
    [InlineData(0, -2000, 2)]
    [InlineData(0, -3500, 3)]
    public void GarageSwipeChoosesTheSection(int openAtVip, int dx, int section)
    {
        ToGame(("IndicatorForVIP", openAtVip));
        Do("click GarageButton", "wait 0.5");
        GarageControl garage = Get<GarageControl>();
        Assert.Equal(3 * openAtVip, garage.SelectedSubPanelNumber);
        Do("drag GarageScroll " + dx, "wait 2");
        Assert.Equal(section, garage.SelectedSubPanelNumber);
        Assert.Equal(section / 3f, garage.SR.horizontalNormalizedPosition, 2);
    }

    // Random unlock: in the selected normal section, exactly one locked car is unlocked and
    // selected for 1000 cash; with less than 1000 nothing happens.
    [Theory]
    [InlineData(1000, true)]
    [InlineData(999, false)]
    public void RandomUnlockTakesOneLockedCarOfTheSection(int cash, bool unlocks)
    {
        ToGame(("Cash", cash));
        Do("click GarageButton", "wait 0.5", "drag GarageScroll -100", "wait 1");
        SubGarageControl second = Get<GarageControl>().SubPanels[1].GetComponent<SubGarageControl>();
        Assert.Equal(1, Get<GarageControl>().SelectedSubPanelNumber);
        Assert.Equal(9, second.LockedCar.Count);
        Do("click RandomUnlockButton", "wait 6");
        List<int> unlocked = Enumerable.Range(2, 16).Where(id => PlayerPrefs.GetInt("NormalCar" + id) == 1).ToList();
        if (unlocks)
        {
            int car = Assert.Single(unlocked);
            Assert.InRange(car, 9, 17);
            Assert.Equal("NormalCar", PlayerPrefs.GetString("CarType"));
            Assert.Equal(car, PlayerPrefs.GetInt("CarId"));
            Assert.Equal(8, second.LockedCar.Count);
            Assert.DoesNotContain(car - 9, second.LockedCar);
        }
        else
        {
            Assert.Empty(unlocked);
            Assert.Equal(0, PlayerPrefs.GetInt("CarId"));
            Assert.Equal(9, second.LockedCar.Count);
        }
        Assert.Equal(unlocks ? cash - 1000 : cash, PlayerPrefs.GetInt("Cash"));
    }

    // Consent at start: not applicable -> taken and verified with no window; applicable and
    // none given -> the consent window, not verified.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ConsentWindowOnlyWhenConsentApplies(bool applies)
    {
        Boot(consent: applies);
        Do("wait 2");
        Assert.Equal(applies, Shown("ConsentWindow"));
        Assert.Equal(!applies, PlayerPrefs.GetInt("isGDPRVerified") == 1);
        Assert.Equal(!applies, PlayerPrefs.GetInt("hasConsentTaken") == 1);
    }

    // Accepting the consent settings with a toggle off raises the alert and is not verified.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ConsentAcceptWithToggleOffAlerts(bool adsOff)
    {
        Boot(consent: true);
        Do("wait 2", "click ManageDataButton", "click OpenSettingsButton");
        if (adsOff)
        {
            Do("click AdsToggleButton");
        }
        Do("click AcceptButton");
        Assert.Equal(adsOff, Shown("ConsentAlertWindow"));
        Assert.False(Shown("ConsentSettingWindow"));
        Assert.Equal(!adsOff, PlayerPrefs.HasKey("isGDPRVerified"));
        Assert.Equal(1, PlayerPrefs.GetInt("hasConsentTaken"));
    }

    // At game over the fix-consent alert shows only when a consent toggle is off.
    [Theory]
    [InlineData("toggleads", 1, true)]
    [InlineData("toggleanalytics", 1, true)]
    [InlineData("toggleads", 0, false)]
    public void FixConsentAlertAtGameOverOnlyWhenAToggleIsOff(string toggle, int value, bool shown)
    {
        ToGame((toggle, value));
        Assert.False(Shown("FixConsentAlertWindow"));
        DriveLevel1();
        Assert.Equal(shown, Shown("FixConsentAlertWindow"));
    }

    static readonly long Future = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeMilliseconds();
    static readonly long Past = DateTimeOffset.UtcNow.AddDays(-30).ToUnixTimeMilliseconds();

    static string Json(Dictionary<string, object> d)
    {
        return JsonSerializer.Serialize(d);
    }

    static string Wrap(string store, string payload)
    {
        var wrapper = new Dictionary<string, object>();
        if (store != null)
        {
            wrapper["Store"] = store;
        }
        wrapper["Payload"] = payload;
        return Json(wrapper);
    }

    // A Google Play receipt of a live subscription, with the named part left out or changed.
    static string Google(string change)
    {
        var dev = new Dictionary<string, object> { ["is_free_trial"] = change == "free-trial", ["has_introductory_price_trial"] = false };
        if (change == "no-trial-fields")
        {
            dev.Remove("has_introductory_price_trial");
        }
        var purchase = new Dictionary<string, object> { ["autoRenewing"] = true, ["expiryTimeMillis"] = Future, ["developerPayload"] = Json(dev) };
        if (change == "no-developerPayload")
        {
            purchase.Remove("developerPayload");
        }
        var payload = new Dictionary<string, object> { ["json"] = Json(purchase), ["signature"] = "sig" };
        if (change == "no-json")
        {
            payload.Remove("json");
        }
        return Wrap(GooglePlay.Name, Json(payload));
    }

    // The payload of an App Store, Amazon or Mac App Store receipt of a paid period.
    static string Payload(long? expiry, bool autoRenewing)
    {
        var payload = new Dictionary<string, object> { ["autoRenewing"] = autoRenewing, ["is_free_trial"] = false };
        if (expiry != null)
        {
            payload["expiryTimeMillis"] = expiry.Value;
        }
        return Json(payload);
    }

    static string Receipt(string name)
    {
        switch (name)
        {
            case "apple": return Wrap(AppleAppStore.Name, Payload(Future, true));
            case "amazon": return Wrap(AmazonApps.Name, Payload(Future, true));
            case "mac": return Wrap(MacAppStore.Name, Payload(Future, true));
            case "no-store": return Wrap(null, Payload(Future, true));
            case "apple-expired": return Wrap(AppleAppStore.Name, Payload(Past, true));
            case "apple-cancelled": return Wrap(AppleAppStore.Name, Payload(null, false));
            default: return Google(name);
        }
    }

    // The VIP subscription receipt check at store start: Google Play receipts without json,
    // developerPayload or the trial fields are refused, a receipt without its store too, the other
    // stores accepted; subscribed gives VIP, expired or cancelled takes it away, paid sets SubsPaidOnePeriod.
    [Theory]
    [InlineData("google", 0, 1, 1)]
    [InlineData("no-json", 0, 0, 0)]
    [InlineData("no-developerPayload", 0, 0, 0)]
    [InlineData("no-trial-fields", 0, 0, 0)]
    [InlineData("apple", 0, 1, 1)]
    [InlineData("amazon", 0, 1, 1)]
    [InlineData("mac", 0, 1, 1)]
    [InlineData("no-store", 0, 0, 0)]
    [InlineData("free-trial", 0, 1, 0)]
    [InlineData("apple-expired", 1, 0, 0)]
    [InlineData("apple-cancelled", 1, 0, 0)]
    public void VipSubscriptionReceiptCheck(string receipt, int vipBefore, int vipAfter, int paid)
    {
        ToGame(("VIP", vipBefore));
        Assert.True(PurchaseHandler.Instance.InitializationComplete);
        CodelessIAPStoreListener.Instance.StoreController.products.WithID("com.custom.pickmeup.vip").receipt = Receipt(receipt);
        PurchaseHandler.Instance.InitializationComplete = false;
        Do("wait 0.1");
        Assert.True(PurchaseHandler.Instance.InitializationComplete);
        Assert.Equal(vipAfter, PlayerPrefs.GetInt("VIP"));
        Assert.Equal(paid, PlayerPrefs.GetInt("SubsPaidOnePeriod"));
    }

    // The sampled curve passes through the control points: sample k*segments is point k,
    // (n-1)*segments+1 samples, and a loop closes back onto point 0.
    [Theory]
    [InlineData(false, 16)]
    [InlineData(true, 21)]
    public void BezierSamplesHitTheControlPoints(bool loop, int count)
    {
        Boot();
        Vector3[] at = { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 3, 0), new Vector3(4, 1, 0) };
        FollowPath path = new GameObject("Path").AddComponent<FollowPath>();
        path.loop = loop;
        path.points = at.Select(p =>
        {
            Transform t = new GameObject("Point").transform;
            t.position = p;
            return t;
        }).ToArray();
        List<Vector3> curve = path.GetBerzierPoints(5);
        Assert.Equal(count, curve.Count);
        for (int k = 0; k * 5 < curve.Count; k++)
        {
            Vector3 expected = at[k % at.Length];
            Assert.True(Vector3.Distance(expected, curve[k * 5]) < 1e-4f, "sample " + k * 5 + " is " + curve[k * 5] + ", not point " + expected);
        }
        Assert.Equal(loop ? at[0] : at[3], curve[count - 1]);
    }

    // Spawn rates: min clamps to 1.1, max to 2.1, each on its own; a fixed rate ignores changes.
    [Theory]
    [InlineData(false, 1.0f, 3.0f, 1.1f, 3.0f)]
    [InlineData(false, 1.5f, 2.0f, 1.5f, 2.1f)]
    [InlineData(true, 1.0f, 2.0f, 1.6f, 2.6f)]
    public void SpawnRateClamps(bool fixedRate, float min, float max, float expectedMin, float expectedMax)
    {
        Boot();
        CarSpawner spawner = new GameObject("Spawner").AddComponent<CarSpawner>();
        spawner.fixedSpwanRate = fixedRate;
        spawner.ChangeSpawnRate(min, max);
        Assert.Equal(expectedMin, spawner.spawnRateMin, 4);
        Assert.Equal(expectedMax, spawner.SpawnRateMax, 4);
    }

    // The cash label: above 10000 in thousands with one decimal and K, else the number.
    [Theory]
    [InlineData(10000, "10000")]
    [InlineData(12345, "12.3K")]
    public void CashLabelUsesKAbove10000(int cash, string text)
    {
        ToGame(("Cash", cash));
        Assert.Equal(text, EngineHost.Find("CashText").GetComponent<TextMeshProUGUI>().text);
    }

    // The car shadow keeps to the same side for every heading: its offset per rotation region.
    [Theory]
    [InlineData(0f, 0f, -0.25f)]
    [InlineData(45f, -0.125f, -0.125f)]
    [InlineData(135f, -0.125f, 0.125f)]
    [InlineData(225f, 0.125f, 0.125f)]
    [InlineData(315f, 0.125f, -0.125f)]
    [InlineData(-45f, 0.125f, -0.125f)]
    public void ShadowOffsetFollowsRotation(float rotation, float x, float y)
    {
        ToGame();
        TargetWalker car = Get<GameManager>().Car;
        car.GetComponent<Rigidbody2D>().rotation = rotation;
        Do("wait 0.02");
        Vector3 shadow = car.GetComponent<ShadowControl>().CarShadow.transform.localPosition;
        Assert.Equal(x, shadow.x, 3);
        Assert.Equal(y, shadow.y, 3);
    }

    // The last passenger's destination text for the normal location count: fixed texts for 0
    // and 1, a random text of the office, work, school or home family, else "带我去" + the type.
    [Theory]
    [InlineData(0, "带我去邮局")]
    [InlineData(1, "快点，我上班要迟到了!")]
    [InlineData(2, "带我去购物中心")]
    [InlineData(4, "带我去办公室|去办公室|快点，我上班要迟到了!|快点，我开会要迟到了!|我们去办公室吧|带我到办公室来")]
    [InlineData(10, "带我去上班|快点，我上班要迟到了!|快点，我开会要迟到了!|我们去工作吧")]
    [InlineData(35, "送我去学校|快点，我上学要迟到了!|我们去上学吧|带我去学校")]
    [InlineData(14, "带我回家|我们回家吧")]
    public void LastLocationTextByNormalLocationCount(int count, string texts)
    {
        ToGame();
        LastDestinationControl destination = Get<LastDestinationControl>();
        PlayerPrefs.SetInt("NormalLocationCount", count);
        string[] allowed = texts.Split('|');
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            seen.Add(destination.LastLocationString());
        }
        Assert.Subset(new HashSet<string>(allowed), seen);
        // A family is drawn at random, so it must not always give the same text.
        Assert.Equal(allowed.Length > 1, seen.Count > 1);
    }
}
