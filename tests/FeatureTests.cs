// Feature tests: one for each thing the game does, played through the game as the start joins it
// (fresh in-memory save, seed 1), asserting what it really leaves: saved values, panels, texts, prints.
using System.IO;
using System.Linq;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// FeatureTests takes its helpers from Play. Each Fact starts with its own Boot or ToGame call, so
/// it begins from a fresh save. Play's assembly attribute runs the tests one at a time because they
/// share static engine state: EngineHost, PlayerPrefs and the singletons.
/// </summary>
public class FeatureTests : Play
{
    /// <summary>
    /// Count matches this whole line, including ": showing", so other interstitial log lines are
    /// not counted. Its count is how the ad tests tell one shown ad from two.
    /// </summary>
    const string InterstitialShown = "[MAX] ShowInterstitial YOUR_INTERSTITIAL_AD_UNIT_ID: showing";

    // Level 1 (one passenger, no traffic): to the pick-up stop, the pick-up, then the drop and the finish.
    static readonly string[] ToPickUp = { "hold 1.5", "wait 3", "hold 1", "wait 3" };
    /// <summary>
    /// ToFinish is played after ToPickUp. The 3 s hold carries the car past the drop to the finish,
    /// and the 4 s wait covers the time before the completion texts are checked.
    /// </summary>
    static readonly string[] ToFinish = { "hold 3", "wait 4" };

    // Level 2 with seed 1: the pick-up, the first drop, then a crash into a crossing car.
    static readonly string[] ToCrash = { "hold 1.5", "wait 3", "hold 1", "wait 3", "hold 6" };

    /// <summary>
    /// The car is read through GameManager.Instance on each use, so after a level reload this
    /// returns the car of the current level, not an earlier one.
    /// </summary>
    static TargetWalker Car => GameManager.Instance.Car;

    /// <summary>
    /// If the object or the component is missing, the caller gets a null-reference error rather
    /// than an assertion message.
    /// </summary>
    static T Of<T>(string name) where T : Component
    {
        return EngineHost.Find(name, true).GetComponent<T>();
    }

    static string TextOf(string name)
    {
        return Of<Text>(name).text;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key never set, so an expected 0 (as for VIP after expiry)
    /// can't tell a cleared key from one never written.
    /// </summary>
    static int Pref(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// This counts matching output lines, not occurrences: a line that holds the text twice counts
    /// once.
    /// </summary>
    static int Count(string text)
    {
        return EngineHost.Output.Count(line => line.Contains(text));
    }

    [Fact]
    public void Start_ShowsSplashThenGameWithVersionAndCash()
    {
        Boot();
        // Cash is set after Boot but before the game scene loads, so the cash label built there
        // reads 1500.
        PlayerPrefs.SetInt("Cash", 1500);
        Assert.True(Shown("Splash_iPhone"));
        // The waits bracket the move from scene 0 to scene 1, which falls between 2.9 s and 3.2 s
        // after boot.
        Do("wait 2.9");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Do("wait 0.3");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown("SecondSplash") && Shown("iPhoneSplash"));
        // At 7.4 s in total the splash is gone; ToGame waits 7.5 s for the same reason.
        Do("wait 4.2");
        Assert.False(Shown("CanvasSplash"));
        Assert.Equal("1.0", TextOf("VersionText"));
        Assert.Equal("1500", Of<TextMeshProUGUI>("CashText").text);
        Assert.Equal("VIP 通道", TextOf("VIPAccessText"));
        Assert.True(Shown("IndicatorPanel"));
    }

    [Fact]
    public void Level_LaysOutRoadsPassengersAndLocations()
    {
        // The pref is written inside ToGame before its wait, so level 2 is what the game scene
        // builds.
        ToGame(("CurrentLevel", 2));
        GameManager game = GameManager.Instance;
        Transform roads = game.RG.transform;
        // "(Clone)" is stripped so instantiated road pieces compare by prefab name, taken in
        // sibling order.
        string layout = string.Join(",", Enumerable.Range(0, roads.childCount).Select(i => roads.GetChild(i).name.Replace("(Clone)", "")));
        Assert.Equal("StartRoad,StraightRoad,PickUpRoad,CarCrossing,DropRoad,CarCrossing,PickUpRoad,CarCrossing,DropRoadStraight,CarCrossing,FinishRoad", layout);
        Assert.Equal(2, game.MS.PickUpPoints.Count);
        Assert.Equal(2, game.MS.DropOffPoints.Count);
        // The second passenger stands exactly where the second pick-up point's IC sits.
        Assert.Equal(game.MS.PickUpPoints[1].IC.transform.position, Car.MenToPickUpList[1].transform.position);
        Assert.Equal(5, game.LoGe.transform.childCount);
        Assert.Equal("NormalMonument0", game.LDC.Monument.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(game.GCC.permitTouching);
        Assert.Equal("纽约", TextOf("CityText"));
    }

    [Fact]
    public void Drive_HoldAcceleratesToTwentyAndReleaseBrakesToTwo()
    {
        ToGame();
        // A 1.9 s hold reaches the top speed of 20. Releasing for 0.6 s brings the speed down to
        // 2, not to 0.
        Do("hold 1.9");
        Assert.Equal(20, Car.m_speed);
        Assert.True(Car.m_running && Car.transform.position.y > 10);
        Assert.False(Shown("HomePanel") || Shown("SettingsPanel"));
        // While driving, the progress panel sits at y = -66.
        Assert.Equal(-66, Of<RectTransform>("ProgressPanel").anchoredPosition.y);
        Assert.True(GameManager.Instance.MC.followCamera);
        Assert.True(GameManager.Instance.AM.carEngineSimulator.rpm > 5000);
        Do("wait 0.6");
        Assert.Equal(2, Car.m_speed);
        Assert.Equal("NormalCarOn0", Car.SR.sprite.name);
    }

    [Fact]
    public void PickUp_StopsCarAndPassengerGetsIn()
    {
        ToGame();
        // The car stops at the pick-up with no one aboard yet. Only the following 3 s wait brings
        // menPicked to 1.
        Do("hold 1.5", "wait 3", "hold 1");
        Assert.Equal(0, Car.m_speed);
        Assert.Equal(0, Car.menPicked);
        Do("wait 3");
        Assert.Equal(1, Car.menPicked);
        Assert.True(Car.MenToPickUpList[0].PickedByCar);
        Assert.True(Printed("sound: DoorOpen") && Printed("sound: DoorClose"));
        // Cell1 turns this yellow once its passenger is aboard, and turns green (see the drop
        // test) once the passenger is dropped.
        Assert.Equal(new Color(1, 0.8f, 0), Of<Image>("Cell1").color);
        Assert.Contains(Car.GetComponentsInChildren<TextMeshPro>(), t => t.text == "带我去邮局");
        Assert.True(Car.m_running && Car.m_speed > 0);
    }

    [Fact]
    public void DropOff_PassengerLeavesAndFareIsPaid()
    {
        ToGame();
        Do(ToPickUp);
        // After the pick-up, a 1.5 s hold reaches the drop. On a fresh save the saved cash is just
        // this one fare, 20 to 44.
        Do("hold 1.5");
        int cash = Pref("Cash");
        Assert.Equal(1, Car.MenDropped);
        Assert.False(Car.LevelComplete);
        Assert.InRange(cash, 20, 44);
        Assert.Equal(cash, GameManager.Instance.GCC.CashCollectedInThisRun);
        Assert.True(Printed("sound: DropOff") && Printed("sound: Money"));
        Assert.Equal(new Color(0, 0.8f, 0.2f), Of<Image>("Cell1").color);
        Assert.True(Shown("CarMoneyParticle(Clone)"));
        // The floating fare label and the thanks label are found among every TextMeshPro object,
        // because the fare label is a spawned clone.
        TextMeshPro[] texts = Object.FindObjectsOfType(typeof(TextMeshPro)).Cast<TextMeshPro>().ToArray();
        Assert.Contains(texts, t => t.name == "CashText(Clone)" && t.text == "+" + cash);
        Assert.Contains(texts, t => t.name == "InspireTextLabel" && t.text == "谢谢! <sprite=0>");
    }

    [Fact]
    public void Crash_EndsRunWithSoundHapticAndGameOverPanel()
    {
        ToGame(("CurrentLevel", 2));
        // ToCrash only ends in a crash on level 2 with seed 1.
        Do(ToCrash);
        Assert.True(Car.GameOver);
        Assert.False(Car.m_running);
        Assert.True(Printed("[GameAnalytics] ProgressionEvent Fail Level 2"));
        Assert.True(Printed("sound: CarCrash"));
        Assert.True(Printed("[Haptic] ImpactMedium"));
        Assert.True(Shown("CollisionCircle"));
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void SecondChance_ContinueClearsCrossingAndRunGoesOn()
    {
        ToGame(("CurrentLevel", 2));
        Do(ToCrash);
        // 1.5 s after the crash the second-chance panel has a scale of about 0.9. After 1 s more
        // its countdown fill lies strictly between empty and full.
        Do("wait 1.5");
        Assert.Equal(0.9f, EngineHost.Find("SecondChancePanel").transform.localScale.x, 2);
        Do("wait 1");
        Assert.InRange(Of<Image>("FillCircle").fillAmount, 0.05f, 0.95f);
        // The crossing is captured before Continue so that its spawner can be checked after the
        // crash state is cleared.
        CrossingControl crossing = GameManager.Instance.DeadCrossing;
        Assert.NotNull(crossing);
        Do("click ContinueButton", "wait 0.5");
        Assert.Empty(GameManager.Instance.HitByCarEnemy);
        Assert.False(Car.GameOver);
        Assert.False(Shown("GameOverPanel"));
        Assert.Empty(crossing.GetComponentInChildren<CarSpawner>().CarsSpawned);
        // Moving more than 2 units during a 1 s hold shows that the run goes on after Continue.
        float y = Car.transform.position.y;
        Do("hold 1");
        Assert.True(Car.transform.position.y > y + 2);
    }

    [Fact]
    public void Finish_CompletesLevelDoublesCashAndLoadsNext()
    {
        // With 9 games before, this finish is the 10th game, the one that opens the rating panel
        // on the level-complete tap.
        ToGame(("GamesPlayed", 9));
        Do(ToPickUp);
        Do(ToFinish);
        int run = GameManager.Instance.GCC.CashCollectedInThisRun;
        Assert.Equal(2, Pref("CurrentLevel"));
        Assert.Equal(1, Pref("NormalLocationCount"));
        Assert.Equal(1, Pref("NewYorkShown"));
        Assert.Equal("等级 1 完成", TextOf("CompleteLevelText"));
        Assert.Equal("￥" + run, TextOf("CashEarnedText"));
        // Two taps still double only once. On a fresh save Cash equals run before the taps, so a
        // run of 30 ends at 60, not 90 or 120.
        Do("click DoubleEarningButton", "click DoubleEarningButton");
        Assert.Equal(2 * run, Pref("Cash"));
        // 0.1 s after the tap, level 2 is loaded with its two passengers.
        Do("click LevelCompleteButton", "wait 0.1");
        Assert.Equal(2, Car.MenToPickUpList.Count);
        // The rating panel of the 10th game: opened, counted, and Rate opens the store page.
        Assert.Equal(1, Pref("AndroidReviewAppearNum"));
        Assert.True(Shown("AndroidReviewPanel"));
        Do("click RateButton");
        Assert.Equal(1, Pref("AndroidReviewGiven"));
        Assert.False(Shown("AndroidReviewPanel"));
        Assert.True(Printed("open url: market://details?id=com.custom.pickmeup"));
    }

    [Fact]
    public void Garage_SwipesUnlocksAndSelectsCars()
    {
        // 1000 is exactly the cost of one random unlock, so the unlock leaves 0.
        ToGame(("Cash", 1000));
        // Clicking NormalCar1 writes its pref and puts its sprite on the car.
        Do("click GarageButton", "wait 0.5", "click NormalCar1", "wait 1");
        Assert.True(Shown("Garage"));
        Assert.Equal(1, Pref("NormalCar1"));
        Assert.Equal("NormalCarOff1", Car.LightOffSprite.name);
        // The random unlock takes all 1000 and picks a car id between 2 and 8 in the first
        // section. The wait covers 4.5 s before the result is read.
        Do("click RandomUnlockButton", "wait 4.5");
        Assert.Equal(0, Pref("Cash"));
        Assert.InRange(Pref("CarId"), 2, 8);
        Assert.Equal(1, Pref("NormalCar" + Pref("CarId")));
        // The rewarded cash button adds 100 to the empty balance.
        Do("click CashRewardedButton");
        Assert.Equal(100, Pref("Cash"));
        Assert.True(Shown("GarageMoneyText(Clone)"));
        // Each -300 drag moves one section along. The matching scroll indicator turns white.
        Do("drag GarageScroll -300", "wait 0.5");
        Assert.Equal(1, GarageControl.Instance.SelectedSubPanelNumber);
        Assert.Equal(Color.white, Of<Image>("ScrollIndicator1").color);
        Do("drag GarageScroll -300", "wait 0.5");
        Assert.Equal("视频解锁", TextOf("UnlockTypeText"));
        // A video car is unlocked and put on the car by the click alone; no cash is checked here.
        Do("click VideoCar0", "wait 0.5");
        Assert.Equal(1, Pref("VideoCar0"));
        Assert.Equal("VideoCarOff0", Car.LightOffSprite.name);
        // Clicking a VIP car without VIP opens the VIP panel instead of selecting the car.
        Do("drag GarageScroll -300", "wait 0.5", "click VIPCar0");
        Assert.Equal("超级跑车", TextOf("UnlockTypeText"));
        Assert.True(Shown("VIPPanel"));
        Do("click VIPCloseButton", "click BackButton");
        Assert.False(Shown("Garage"));
    }

    [Fact]
    public void VIP_ActivatesCarsAndGiftPaysOnce()
    {
        ToGame();
        Do("click VIPButton");
        Assert.True(Shown("VIPPanel"));
        // One click sets VIP and all three VIPCar prefs, and swaps the VIP panel for the
        // activation panel.
        Do("click VIPAccessButton");
        Assert.Equal(1, Pref("VIP"));
        Assert.True(Enumerable.Range(0, 3).All(i => Pref("VIPCar" + i) == 1));
        Assert.True(Shown("VIPActivatePanel"));
        Assert.False(Shown("VIPPanel"));
        Assert.Equal("VIP 已激活", TextOf("VIPAccessText"));
        Do("wait 1.5");
        Assert.True(Shown("VIPGiftPanel"));
        // The gift pays 250 only once, even with two clicks.
        Do("click CollectButton", "click CollectButton", "wait 2");
        Assert.Equal(250, Pref("Cash"));
        Assert.False(Shown("VIPGiftPanel"));
    }

    [Fact]
    public void Settings_TogglesAudioAndVibration()
    {
        ToGame();
        Do("click SettingsButton", "wait 0.6");
        // After the 0.6 s wait the audio button is at full scale. Once the panel is closed again,
        // its scale is 0.
        Assert.Equal(1, EngineHost.Find("AudioButton").transform.localScale.x);
        Do("click AudioButton");
        // Audio = 1 stores sound off: AudioOn is false and the background source is muted.
        Assert.Equal(1, Pref("Audio"));
        Assert.False(SettingsPanelControl.Instance.AudioOn);
        Assert.Equal(0, GameManager.Instance.AM.ASBG.volume);
        // Output is counted around the vibration click. An unchanged count means no sound line is
        // printed while audio is off.
        int sounds = Count("sound: ");
        Do("click VibrationButton");
        Assert.Equal(1, Pref("Vibration"));
        Assert.False(SettingsPanelControl.Instance.VibrationOn);
        Assert.Equal(sounds, Count("sound: "));
        Do("click SettingsButton", "wait 0.6");
        Assert.Equal(0, EngineHost.Find("AudioButton").transform.localScale.x);
    }

    [Fact]
    public void Consent_DeclinedAdsShowsAlertAndStopsAnalytics()
    {
        Boot(consent: true);
        Do("wait 0.5");
        Assert.True(Shown("ConsentWindow"));
        Do("click ManageDataButton", "click OpenSettingsButton");
        Assert.True(Shown("ConsentSettingWindow"));
        // Turning ads off stores toggleads = 1. Accepting then marks consent taken, but
        // isGDPRVerified is never written at all.
        Do("click AdsToggleButton", "click AcceptButton");
        Assert.Equal(1, Pref("toggleads"));
        Assert.Equal(1, Pref("hasConsentTaken"));
        Assert.False(PlayerPrefs.HasKey("isGDPRVerified"));
        Assert.True(Shown("ConsentAlertWindow"));
        Assert.True(Printed("[Tenjin] OptOut") && Printed("[GameAnalytics] EndSession"));
        // The 7 s wait passes the splash into the game scene.
        Do("click ConsentAlertOkButton", "click FixConsentCloseButton", "wait 7");
        // The home panel hides the privacy button in this build: show it again to press it.
        EngineHost.Find("GDPRButton", true).SetActive(true);
        Do("click GDPRButton");
        Assert.True(Shown("ConsentSettingWindow") && Shown("ConsentSettingCloseButton"));
        Do("click ConsentSettingCloseButton");
        // Finishing a level with the ads toggle off raises the fix-consent alert.
        Do(ToPickUp);
        Do(ToFinish);
        Assert.True(Shown("FixConsentAlertWindow"));
    }

    [Fact]
    public void Ads_InterstitialAfterRunAndOnReturnUntilNoAds()
    {
        ToGame(("CurrentLevel", 2));
        Do(ToCrash);
        // Declining the second chance ends the run, and one interstitial follows.
        Do("wait 1.5", "click NoThanksButton", "wait 1");
        Assert.Equal(1, Count(InterstitialShown));
        Assert.Equal("点击重新开始", TextOf("LevelCompleteButtonText"));
        // A restart after a failed run keeps the saved level at 2.
        Do("click LevelCompleteButton", "wait 1.5");
        Assert.False(Car.GameOver);
        Assert.Equal(2, Pref("CurrentLevel"));
        // 61 s in the background meets the 60 s rule, so a second ad shows on return.
        Do("pause 61", "wait 0.1");
        Assert.Equal(2, Count(InterstitialShown));
        // The shown ad hides after 1 s and the next one loads: only no-ads can stop the next.
        Do("wait 1.5");
        // After PurchaseNoAds, the same 61 s pause adds no ad: the count stays at 2.
        AdController.Instance.PurchaseNoAds();
        Do("pause 61", "wait 0.1");
        Assert.Equal(2, Count(InterstitialShown));
    }

    [Fact]
    public void Purchases_NoAdsFailsUnpaidAndExpiredSubscriptionTakesVIP()
    {
        Boot();
        CodelessIAPStoreListener store = CodelessIAPStoreListener.Instance;
        // The 0.1 s wait lets the store controller exist before the receipt is set on it.
        Do("wait 0.1");
        // An expiry of 1000 ms after the epoch lies long past, and autoRenewing is false, so the
        // receipt reads as expired.
        string payload = JsonSerializer.Serialize(new { expiryTimeMillis = 1000, autoRenewing = false, is_free_trial = false });
        store.StoreController.products.WithID("com.custom.pickmeup.vip").receipt =
            JsonSerializer.Serialize(new { Store = "AppleAppStore", Payload = payload });
        PlayerPrefs.SetInt("VIP", 1);
        PlayerPrefs.SetInt("VIPCar0", 1);
        // Within these 7.5 s the receipt check takes VIP and the VIP car away again.
        Do("wait 7.5");
        Assert.Equal(0, Pref("VIP"));
        Assert.Equal(0, Pref("VIPCar0"));
        // The home panel hides the no-ads button in this build: show it again to press it.
        EngineHost.Find("NoAdsButton", true).SetActive(true);
        // The purchase is requested and the loading panel shows. After 1.2 s it has failed, the
        // panel is gone and NoAds stays 0.
        Do("click NoAdsButton");
        Assert.True(Shown("IAPLoadingPanel"));
        Assert.True(Printed("[IAP] purchase requested: com.custom.pickmeup.noads"));
        Do("wait 1.2");
        Assert.True(Printed("[IAP] purchase failed: com.custom.pickmeup.noads"));
        Assert.False(Shown("IAPLoadingPanel"));
        Assert.Equal(0, Pref("NoAds"));
    }

    [Fact]
    public void Leaderboard_SignsInReportsLevelAndShowsBoard()
    {
        // The score reported is CurrentLevel - 1: level 5 reports 4.
        ToGame(("CurrentLevel", 5));
        // The home panel hides the leaderboard button in this build: show it again to press it.
        EngineHost.Find("LeaderBoardButton", true).SetActive(true);
        Do("click LeaderBoardButton");
        Assert.True(Printed("[PlayGames] local player signed in"));
        Assert.True(Printed("[PlayGames] ReportScore 4 on YOUR_ANDROID_LEADERBOARD_ID"));
        Assert.True(Printed("[PlayGames] ShowLeaderboardUI"));
    }

    [Fact]
    public void RemoteConfig_ValuesReachAdController()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"DifferentRuleApplied\": true, \"IntrestitialDelay\": 5}");
        Boot(remoteConfig: file);
        // The remote values arrive between 0.4 s and 0.7 s after boot. Before then
        // DifferentRuleApplied still holds false.
        Do("wait 0.4");
        Assert.False(AdController.Instance.DifferentRuleApplied);
        Do("wait 0.3");
        File.Delete(file);
        Assert.True(AdController.Instance.DifferentRuleApplied);
        Assert.Equal(5, AdController.Instance.IntrestitialDelay);
    }

    [Fact]
    public void Links_OpenPrivacyTermsAndWebViewTest()
    {
        ToGame();
        // The privacy and terms buttons are pressed from the VIP panel.
        Do("click VIPButton", "click PrivacyPolicyButton", "click TermsButton");
        Assert.True(Printed("open url: https://example.com/privacy"));
        Assert.Equal(1, Count("open url: https://example.com/terms"));
        // Once offline, a second terms click opens nothing, so its count stays at 1.
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("click TermsButton");
        Assert.Equal(1, Count("open url: https://example.com/terms"));
        // Booting straight into scene 2 reaches the web view test page.
        Boot(scene: 2);
        Do("click ViewWebsite");
        Assert.True(Printed("open url: https://webview-demo.example/pages/sample"));
    }

    [Fact]
    public void Quit_EscapeExitsThroughAndroidBridge()
    {
        ToGame();
        // Escape prints the bridge's exit call and sets EngineHost.Quit.
        Do("key Escape");
        Assert.True(Printed("android: exit"));
        Assert.True(EngineHost.Quit);
    }
}
