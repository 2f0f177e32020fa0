// The start's part of the engine: it builds the game's scenes in code, as the scripts expect them,
// and registers them with the engine stand-in. Art is a blank placeholder with a name.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Every helper creates a GameObject, adds components and fills their fields by hand; the three
/// Build*Scene methods are handed to EngineHost by scene index.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ten city names, given to GameCanvasControl.CityNames as this same array.
    /// </summary>
    static readonly string[] CityNames = { "纽约", "悉尼", "伦敦", "巴黎", "埃及", "意大利", "莫斯科", "印度", "旧金山", "巴西" };
    /// <summary>
    /// Eleven monument names, given to GameCanvasControl.lastLocation; their count also sizes every
    /// per-city array in BuildLastDestination.
    /// </summary>
    static readonly string[] Monuments = { "自由女神像", "悉尼歌剧院", "大本钟", "埃菲尔铁塔", "金字塔", "比萨斜塔", "克里姆林宫", "泰姬陵", "金门大桥", "救世基督像", "帝国大厦" };
    /// <summary>
    /// Ten names whose count sizes the Normal* arrays of LastDestinationControl, which also takes
    /// this array itself as NormalMonumentName.
    /// </summary>
    static readonly string[] NormalLocations = { "邮局", "办公室", "购物中心", "工厂", "办公室", "度假胜地", "农场", "天文台", "加油站", "公寓" };
    /// <summary>
    /// Six names shared by all ten city lists of LocationGenerator; Location_Index holds one index,
    /// 0 to 5, for each entry.
    /// </summary>
    static readonly string[] CityLocations = { "银行", "医院", "学校", "公园", "商场", "酒店" };
    /// <summary>
    /// BuildGameCanvas hands out a Clone, so writes to InspirationTexts leave this array as it is.
    /// </summary>
    static readonly string[] Inspirations = { "谢谢!", "开得真好!", "太棒了!", "你是最好的司机!", "一路顺风!", "下次再见!" };
    /// <summary>
    /// Sixteen names. BuildAudio turns each into an AudioClip and stores it in the AudioManager
    /// field that the name maps to.
    /// </summary>
    static readonly string[] Clips = { "PickUp", "DoorOpen", "DoorClose", "DropOff", "Money", "PickUpPanel", "PopUpVanish", "Finish", "Beep", "MoneyCollect", "RewardedButton", "CarCrash", "FireWork", "Button", "CarUnlock", "CarSelection" };
    /// <summary>
    /// Car counts per class. They size the garage sections, the CarChanger sprite, color and light
    /// arrays, the VIP skid colors, decorations and displays. NormalCars is split 9 and 9 over two
    /// garage sections.
    /// </summary>
    const int NormalCars = 18, VideoCars = 6, VIPCars = 3;

    public static void Register()
    {
        // The indices match Settings.Scene. Only the builder methods are passed here; none of them
        // runs yet.
        EngineHost.RegisterScene(0, BuildStartScene);
        EngineHost.RegisterScene(1, BuildGameScene);
        EngineHost.RegisterScene(2, BuildWebViewTestScene);
    }

    // ---- small builders ----

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local transform as set, so the position written next is relative
        // to the parent. A null parent makes a root object, and z is always 0.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true)
    {
        // The RectTransform is there from creation, so canvas components can be added to the
        // object.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // Every hidden window in these scenes is hidden by passing active false here.
        go.SetActive(active);
        return go;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        // Each image gets its own placeholder sprite carrying the object's name.
        Image image = UI(name, parent, active).AddComponent<Image>();
        image.sprite = Art(name);
        return image;
    }

    // A splash: a placeholder image with its name as its text, so the screen shows which one is up.
    static Image Splash(string name, Transform parent)
    {
        // The splash is created inactive. Its label child is active but stays hidden along with
        // its parent.
        Image image = Img(name, parent, false);
        Label(name + "Text", image.transform, name);
        return image;
    }

    static Text Label(string name, Transform parent, string text)
    {
        // A plain UI Text as a child of parent, named separately from its text.
        Text label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, string text = null)
    {
        // Btn is built on Img, so every button also has an Image named and sprited like the
        // button.
        Button button = Img(name, parent).gameObject.AddComponent<Button>();
        // A null onClick adds no listener. The rating and toggle buttons are built this way and
        // handed to other components as fields.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (text != null)
        {
            // The label is a child named name + "Text", so "AcceptButton" gets "AcceptButtonText".
            Label(name + "Text", button.transform, text);
        }
        return button;
    }

    static Sprite Art(string name)
    {
        // Each call makes a new Sprite, even for a name used before, so no two objects share a
        // sprite instance.
        return new Sprite(name);
    }

    static Sprite[] Arts(string name, int count)
    {
        // Arts("Man0Walk", 4) names them Man0Walk0 to Man0Walk3; a count of 0 gives an empty
        // array.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Art(name + i);
        }
        return sprites;
    }

    static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0)
    {
        // The world-space counterpart of Img: a transform at local (x, y) with a SpriteRenderer
        // whose sprite carries the object's name.
        SpriteRenderer renderer = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        renderer.sprite = Art(name);
        return renderer;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, string tag = null)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        // The tag is written only when given; otherwise the object's tag stays as it was.
        if (tag != null)
        {
            go.tag = tag;
        }
        return box;
    }

    static GameObject Zone(string name, string tag, Transform parent, float x, float y, float w, float h)
    {
        // A trigger box placed at (x, y) and tagged, so each kind of zone (PickUp, Drop, Stop,
        // ManDropDetector, ManDropPoint) carries its own tag.
        GameObject zone = Obj(name, parent, x, y);
        Box(zone, w, h, true, tag);
        return zone;
    }

    static T[] Fill<T>(int count, Func<int, T> make)
    {
        // Calls make once for each index, in order from 0 to count - 1. It fills arrays whose
        // entries are alike or derived from their index.
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = make(i);
        }
        return items;
    }

    // Private [SerializeField] fields are set as the scene file would.
    static void Set(object target, string field, object value)
    {
        // GetField searches the public and non-public instance fields of the runtime type. A
        // misspelled name makes it return null, so the call throws NullReferenceException while
        // the scene is built; a value of the wrong type makes SetValue throw ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static Gradient Skid()
    {
        // A new default Gradient on each call, so no two skid color fields share an instance.
        return new Gradient();
    }

    // ---- scene 0: the start scene, with the managers that live for the whole session ----

    static void BuildStartScene()
    {
        // StartSceneControl gets its three inactive splash images through private fields.
        GameObject start = UI("StartScene", null);
        StartSceneControl control = start.AddComponent<StartSceneControl>();
        Set(control, "splash_iPhoneX", Splash("Splash_iPhoneX", start.transform));
        Set(control, "splash_iPhone", Splash("Splash_iPhone", start.transform));
        Set(control, "splash_iPad", Splash("Splash_iPad", start.transform));

        // Each manager is a root object of its own with no parent.
        Obj("AdController", null).AddComponent<AdController>();
        Obj("TimerManager", null).AddComponent<TimerManager>();
        Obj("DeviceSupport", null).AddComponent<DeviceSupport>();
        // SDKManager is built with isGDPRActivated already set.
        Obj("SDKManager", null).AddComponent<SDKManager>().isGDPRActivated = true;
        Obj("FirebaseController", null).AddComponent<FirebaseController>();
        Obj("WebViewHandler", null).AddComponent<WebViewHandler>();
        Obj("LeaderBoardManager", null).AddComponent<LeaderBoardManager>();
        GameObject uiCamera = Obj("UICamera", null);
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICameraControl>();
        // The consent canvas is a child of the UI camera, not a root object.
        BuildConsent(UI("ConsentCanvas", uiCamera.transform));
    }

    static void BuildConsent(GameObject canvas)
    {
        // Five consent windows, each an inactive image holding its text and buttons. Every button
        // calls back into the one GDPRConsentManager on this canvas, so the windows show only when
        // that manager activates them.
        canvas.AddComponent<Canvas>();
        GDPRConsentManager consent = canvas.AddComponent<GDPRConsentManager>();
        Transform t = canvas.transform;

        consent.consentWindow = Img("ConsentWindow", t, false).gameObject;
        Label("ConsentText", consent.consentWindow.transform, "我们使用数据为您提供个性化广告和分析");
        Btn("GiveConsentButton", consent.consentWindow.transform, consent.OnGiveConsentButtonPressed, "同意");
        Btn("ManageDataButton", consent.consentWindow.transform, consent.OnManageDataSettingsButtonPressed, "管理数据");

        consent.consentManageDataWindow = Img("ManageDataWindow", t, false).gameObject;
        Label("ManageDataText", consent.consentManageDataWindow.transform, "管理您的数据设置");
        // UnityAction takes no arguments, so a method called with an argument is wrapped in a
        // lambda.
        Btn("OpenSettingsButton", consent.consentManageDataWindow.transform, () => consent.OpenConsentSettingsButtonPressed(false), "设置");
        Btn("ManageDataBackButton", consent.consentManageDataWindow.transform, consent.OpenConsentWindow, "返回");
        Btn("ResetConsentButton", consent.consentManageDataWindow.transform, consent.ResetConsent, "重置");

        consent.consentSettingWindow = Img("ConsentSettingWindow", t, false).gameObject;
        Transform settings = consent.consentSettingWindow.transform;
        Label("ConsentSettingText", settings, "数据设置");
        Toggle("AnalyticsToggle", settings, "toggleanalytics");
        Toggle("AdsToggle", settings, "toggleads");
        Btn("AcceptButton", settings, consent.OnConsentSettingAcceptButtonPressed, "接受");
        // The back and close buttons are also stored on the manager itself, unlike the other
        // buttons.
        consent.consentSettingBackButton = Btn("ConsentSettingBackButton", settings, consent.OnConsentSettingsBackButtonPressed, "返回");
        consent.consentSettingCloseButton = Btn("ConsentSettingCloseButton", settings, consent.OnConsentSettingCloseButtonPressed, "关闭");

        consent.consentAlertWindow = Img("ConsentAlertWindow", t, false).gameObject;
        Label("ConsentAlertText", consent.consentAlertWindow.transform, "没有同意，部分功能将不可用");
        Btn("ConsentAlertFixButton", consent.consentAlertWindow.transform, () => consent.FixConsentStatusButtonPressed(), "修改");
        Btn("ConsentAlertOkButton", consent.consentAlertWindow.transform, consent.OnConsentFixSettingsDeclined, "确定");

        consent.fixConsentAlertWindow = Img("FixConsentAlertWindow", t, false).gameObject;
        Label("FixConsentText", consent.fixConsentAlertWindow.transform, "请修改您的数据设置");
        Btn("FixConsentButton", consent.fixConsentAlertWindow.transform, () => consent.FixConsentStatusButtonPressed(), "修改");
        Btn("FixConsentCloseButton", consent.fixConsentAlertWindow.transform, consent.DisablefixConsentAlertWindow, "关闭");
    }

    static void Toggle(string name, Transform parent, string prefName)
    {
        // The toggle's button gets no click listener here. prefName picks the label: "toggleads"
        // gets the ads text, and any other value gets the analytics text.
        ToggleButton toggle = UI(name, parent).AddComponent<ToggleButton>();
        // Each toggle gets its own on and off sprites, since Art makes a new one on each call.
        toggle.imgToggleOn = Art("ToggleOn");
        toggle.imgToggleOff = Art("ToggleOff");
        toggle.prefName = prefName;
        toggle.btnToggle = Btn(name + "Button", toggle.transform, null);
        Label(name + "Text", toggle.transform, prefName == "toggleads" ? "广告" : "分析");
    }

    // ---- scene 1: the game scene ----

    static void BuildGameScene()
    {
        // GameManager wakes first: it hands the new car to the camera before the camera wakes.
        GameManager manager = Obj("GameManager", null).AddComponent<GameManager>();
        // The purchase handler comes before the canvas because BuildHomePanel wires the no-ads IAP
        // button to it. The audio manager is stored on GameManager at the end.
        PurchaseHandler purchases = BuildPurchaseHandler();
        AudioManager audio = BuildAudio();

        // Obj puts the camera at (0, 4, 0), and the next line moves it to z -10, behind the z = 0
        // plane that Obj-built objects sit on.
        GameObject camera = Obj("Main Camera", null, 0, 4);
        camera.transform.position = new Vector3(0, 4, -10);
        // Unity's Camera.main looks cameras up by the MainCamera tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Cam cam = camera.AddComponent<Cam>();
        // cam.map is a separate root sprite named Map, not a child of the camera.
        cam.map = Sprite("Map", null).gameObject;

        GameObject canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        Transform c = canvas.transform;
        GameCanvasControl gcc = BuildGameCanvas(c);
        CanvasSplash splash = UI("CanvasSplash", c).AddComponent<CanvasSplash>();
        Set(splash, "SecondSplash", Splash("SecondSplash", splash.transform).gameObject);
        Set(splash, "iPhoneSplash", Splash("iPhoneSplash", splash.transform).gameObject);
        Set(splash, "iPadSplash", Splash("iPadSplash", splash.transform).gameObject);
        // The version label is a child of the canvas, not of the AppVersion object, and it starts
        // empty.
        UI("AppVersion", c).AddComponent<AppVersion>().txtVersion = Label("VersionText", c, "");
        CashDisplay cash = UI("CashDisplay", c).AddComponent<CashDisplay>();
        // The cash text is a TextMeshProUGUI, the canvas variant, and it starts empty.
        cash.cashText = UI("CashText", cash.transform).AddComponent<TextMeshProUGUI>();

        // The VIP panel is built first because the garage and the home panel both take its
        // GameObject; the garage comes before the home panel, whose button activates it.
        VIPPanelControl vip = BuildVIPPanel(c);
        GarageControl garage = BuildGarage(c, vip.gameObject);
        BuildHomePanel(c, garage.gameObject, vip.gameObject, purchases);
        BuildSettings(c);
        BuildProgressBar(c);
        GameOverPanelControl gameOver = BuildGameOver(c, gcc);
        // GameOverPanelControl takes the game canvas control, and that control takes the panel, so
        // this back link is set once both exist.
        gcc.GOPC = gameOver;

        // Both VIP panels start inactive. The gift's inner panel is active, so it shows as soon as
        // its parent does.
        GameObject vipActivated = Img("VIPActivatePanel", c, false).gameObject;
        Label("VIPActivatedText", vipActivated.transform, "VIP ACTIVATED");
        VIPGiftPanelControl gift = Img("VIPGiftPanel", c, false).gameObject.AddComponent<VIPGiftPanelControl>();
        gift.Panel = Img("GiftPanel", gift.transform).gameObject;
        Label("GiftTitle", gift.Panel.transform, "VIP BONUS");
        Label("GiftAmount", gift.Panel.transform, "$250");
        gift.CollectButton = Btn("CollectButton", gift.Panel.transform, gift.OnCollectButtonPressed, "COLLECT");

        // The Prefabs root is inactive, so the car, road pieces, men and destination built under
        // it stay inactive in the hierarchy while they remain there.
        GameObject prefabs = Obj("Prefabs", null);
        prefabs.SetActive(false);
        Transform p = prefabs.transform;
        gift.MoneyParticle = Particle("GiftMoneyParticle", p);
        gift.MoneyText = WorldText("GiftMoneyText", p);

        // GameManager gets its references only after every piece exists.
        manager.GCC = gcc;
        manager.MC = cam;
        manager.GaC = garage;
        manager.AM = audio;
        manager.VIPActivatePanel = vipActivated;
        manager.VIPGiftPanel = gift.gameObject;
        manager.Car = BuildCar(p);
        manager.LG = BuildLevelGenerator(p);
        manager.RG = Obj("Roads", p).AddComponent<GenerateRoad>();
        // The location line is built under the inactive Prefabs root like the other pieces, and it
        // is stored on the road generator.
        manager.RG.LocationLine = LocationLine("LocationLine", p);
        manager.MS = BuildManSpawner(p);
        manager.LDC = BuildLastDestination(p);
        manager.LoGe = BuildLocationGenerator(p);
    }

    static PurchaseHandler BuildPurchaseHandler()
    {
        GameObject root = UI("PurchaseHandler", null);
        PurchaseHandler purchases = root.AddComponent<PurchaseHandler>();
        // Both the IAP loading panel and the review panel start inactive.
        GameObject loading = Img("IAPLoadingPanel", root.transform, false).gameObject;
        // The loading circle is active inside its inactive panel.
        loading.AddComponent<IAPLoadingPanelControl>().LoadingCircle = Img("LoadingCircle", loading.transform).gameObject;
        Label("LoadingText", loading.transform, "加载中...");
        purchases.IAPLoadingPanel = loading;

        GameObject review = Img("AndroidReviewPanel", root.transform, false).gameObject;
        Label("ReviewText", review.transform, "喜欢这个游戏吗? 给我们评分吧");
        AndriodRatingManager rating = review.AddComponent<AndriodRatingManager>();
        // The three rating buttons have no listeners. They go into private fields of
        // AndriodRatingManager by name.
        Set(rating, "Later", Btn("LaterButton", review.transform, null, "以后"));
        Set(rating, "NoThanks", Btn("NoThanksRateButton", review.transform, null, "不用了"));
        Set(rating, "Rate", Btn("RateButton", review.transform, null, "评分"));
        purchases.AndroidReviewPanel = review;
        return purchases;
    }

    static AudioManager BuildAudio()
    {
        GameObject root = Obj("AudioManager", null);
        AudioManager audio = root.AddComponent<AudioManager>();
        // Three AudioSources on one object, assigned in order to AS, ASCar and ASBG.
        audio.AS = root.AddComponent<AudioSource>();
        audio.ASCar = root.AddComponent<AudioSource>();
        audio.ASBG = root.AddComponent<AudioSource>();
        foreach (string clip in Clips)
        {
            // Eight names map to a field with a suffix, such as Money to MoneySound and
            // PopUpVanish to PopUpVanishText. The other eight, such as DoorOpen, use a field of
            // the same name. Matches are exact, so MoneyCollect maps to MoneyCollectSound, not
            // MoneySound.
            string field = clip == "PickUp" ? "PickUpSound" : clip == "DropOff" ? "DropOffSound" : clip == "Money" ? "MoneySound"
                : clip == "PickUpPanel" ? "PickUpPanelSound" : clip == "PopUpVanish" ? "PopUpVanishText" : clip == "Finish" ? "FinishSound"
                : clip == "Beep" ? "BeepSound" : clip == "MoneyCollect" ? "MoneyCollectSound" : clip;
            // Each clip is named after its entry, whatever field it lands in.
            Set(audio, field, new AudioClip(clip));
        }
        GameObject engine = Obj("EngineSound", root.transform);
        audio.carEngineSimulator = engine.AddComponent<CarEngineSimulator>();
        audio.resm = engine.AddComponent<RealisticEngineSound_mobile>();
        // The realistic engine sound starts disabled, while the simulator and the RPM component
        // stay enabled.
        audio.resm.enabled = false;
        SetRPMToEngine rpm = engine.AddComponent<SetRPMToEngine>();
        // Both of the RPM component's references point into this same EngineSound object.
        rpm.controllerGameobject = engine;
        rpm.carEngineSimulator = audio.carEngineSimulator;
        return audio;
    }

    static GameCanvasControl BuildGameCanvas(Transform c)
    {
        // GameCanvas is the object that the hold event of Game.Do presses on by name.
        GameObject screen = Img("GameCanvas", c).gameObject;
        GameCanvasControl gcc = screen.AddComponent<GameCanvasControl>();
        // CityNames and lastLocation receive the static arrays themselves, not copies.
        gcc.CityNames = CityNames;
        gcc.lastLocation = Monuments;
        gcc.InspirationTexts = (string[])Inspirations.Clone();
        // Five indices, 0 to 4.
        gcc.inspireEmoji = new[] { 0, 1, 2, 3, 4 };
        gcc.PickUpPanel = UI("PickUpPanel", screen.transform, false).GetComponent<RectTransform>();
        // The pick-up and city panels start inactive and at scale zero, so showing either needs
        // both activation and a nonzero scale.
        gcc.PickUpPanel.localScale = Vector3.zero;
        gcc.PickUpManImage = Img("PickUpManImage", gcc.PickUpPanel);
        gcc.CityPanel = UI("CityPanel", screen.transform, false).GetComponent<RectTransform>();
        gcc.CityPanel.localScale = Vector3.zero;
        gcc.CityText = Label("CityText", gcc.CityPanel, "");
        gcc.OverlayImage = Img("OverlayImage", screen.transform, false);
        return gcc;
    }

    static void BuildHomePanel(Transform c, GameObject garage, GameObject vipPanel, PurchaseHandler purchases)
    {
        GameObject root = UI("HomePanel", c);
        HomePanelControl home = root.AddComponent<HomePanelControl>();
        Transform t = root.transform;
        home.VIPPanel = vipPanel;
        // The garage button needs no control script: its lambda activates the garage object
        // directly.
        Button garageButton = Btn("GarageButton", t, () => garage.SetActive(true), "GARAGE");
        // The indicator is a child of the garage button, so it moves and hides with it.
        home.IndicatorPanel = Img("IndicatorPanel", garageButton.transform).gameObject;
        Button leaderBoard = Btn("LeaderBoardButton", t, home.OnLeaderBoardButtonPressed);
        Button vipButton = Btn("VIPButton", t, home.OnVIPButtonPressed);
        home.VIPAccessText = Label("VIPAccessText", vipButton.transform, "VIP");
        Img("VIPIcon", UI("VIPIcons", vipButton.transform).transform);
        home.NoAdsButton = Btn("NoAdsButton", t, home.onNoAdsButtonPressed);
        Label("NoAdsText", home.NoAdsButton.transform, "去广告");
        Img("NoAdsIcon", UI("NoAdsIcons", home.NoAdsButton.transform).transform);
        // The IAP button sits on the no-ads button and passes purchase completion and failure to
        // the PurchaseHandler built earlier.
        IAPButton iap = home.NoAdsButton.gameObject.AddComponent<IAPButton>();
        iap.productId = "com.custom.pickmeup.noads";
        iap.onPurchaseComplete.AddListener(purchases.OnPurchaseComplete);
        iap.onPurchaseFailed.AddListener(purchases.OnPurchaseFailed);
        home.LeftSideButtons = new[] { garageButton.GetComponent<Image>(), leaderBoard.GetComponent<Image>() };
        home.RightSideButtons = new[] { vipButton.GetComponent<Image>(), home.NoAdsButton.GetComponent<Image>() };
        // Both left-side buttons start at anchored x -160 and both right-side buttons at x 160.
        foreach (Image button in home.LeftSideButtons)
        {
            button.rectTransform.anchoredPosition = new Vector2(-160, 0);
        }
        foreach (Image button in home.RightSideButtons)
        {
            button.rectTransform.anchoredPosition = new Vector2(160, 0);
        }
        home.taptext = Img("TapText", t);
        Label("TapTextLabel", home.taptext.transform, "按住屏幕开车");
    }

    static void BuildSettings(Transform c)
    {
        GameObject root = UI("SettingsPanel", c);
        SettingsPanelControl settings = root.AddComponent<SettingsPanelControl>();
        Transform t = root.transform;
        // Only the settings button shows at first: the background is collapsed on x by scale (0,
        // 1, 1), and the four option buttons are scaled to zero below.
        settings.settingsButton = Btn("SettingsButton", t, settings.OnSettingsButtonPressed).GetComponent<Image>();
        settings.SettingsBG = Img("SettingsBG", t);
        settings.SettingsBG.transform.localScale = new Vector3(0, 1, 1);
        settings.AudioButton = Btn("AudioButton", t, settings.OnAudioButtonPressed).GetComponent<Image>();
        settings.VibrationButton = Btn("VibrationButton", t, settings.OnVibrationButtonPressed).GetComponent<Image>();
        settings.RestorePurchaseButton = Btn("RestorePurchaseButton", t, settings.OnRestoreButtonPressed).GetComponent<Image>();
        settings.GDPRButton = Btn("GDPRButton", t, settings.OnGDPRButtonPressed).GetComponent<Image>();
        // The GDPR button also carries a PrivacyButtonControl next to its click listener.
        settings.GDPRButton.gameObject.AddComponent<PrivacyButtonControl>();
        foreach (Image button in new[] { settings.AudioButton, settings.VibrationButton, settings.RestorePurchaseButton, settings.GDPRButton })
        {
            button.transform.localScale = Vector3.zero;
        }
    }

    static void BuildProgressBar(Transform c)
    {
        GameObject panel = UI("ProgressPanel", c);
        GameObject bar = Img("ProgressBar", panel.transform).gameObject;
        ProgresBarControl progress = bar.AddComponent<ProgresBarControl>();
        // The grid layout sits on the bar itself, so it arranges the five cells built below.
        progress.gl = bar.AddComponent<GridLayoutGroup>();
        progress.ProgressPanel = panel.GetComponent<RectTransform>();
        progress.idleColor = Color.white;
        progress.PickUpColor = new Color(1, 0.8f, 0);
        progress.DropColor = new Color(0, 0.8f, 0.2f);
        // Five inactive cells, Cell1 to Cell5, named from 1 rather than 0.
        for (int i = 1; i <= 5; i++)
        {
            Img("Cell" + i, bar.transform, false);
        }
        // The indicators and number panels are children of the panel, not the bar, so the grid
        // does not arrange them.
        progress.startLevelIndicator = Img("StartLevelIndicator", panel.transform);
        progress.EndLevelIndicator = Img("EndLevelIndicator", panel.transform);
        progress.NumberPanel1 = Img("NumberPanel1", panel.transform);
        Label("NumberText1", progress.NumberPanel1.transform, "");
        progress.NumberPanel2 = Img("NumberPanel2", panel.transform);
        Label("NumberText2", progress.NumberPanel2.transform, "");
    }

    static GameOverPanelControl BuildGameOver(Transform c, GameCanvasControl gcc)
    {
        // The panel starts inactive, with its own AudioSource holding the continue tick clip.
        GameObject root = Img("GameOverPanel", c, false).gameObject;
        GameOverPanelControl panel = root.AddComponent<GameOverPanelControl>();
        Transform t = root.transform;
        panel.GCC = gcc;
        panel.ASContinue = root.AddComponent<AudioSource>();
        panel.ASContinue.clip = new AudioClip("ContinueTick");

        // The second-chance panel, no-thanks button, tips panel and double-earning button all
        // start at scale zero.
        panel.SecondChancePanel = UI("SecondChancePanel", t);
        panel.SecondChancePanel.transform.localScale = Vector3.zero;
        Btn("ContinueButton", panel.SecondChancePanel.transform, panel.OnSecondChanceButtonPressed, "CONTINUE?");
        panel.FillCircle = Img("FillCircle", panel.SecondChancePanel.transform);
        panel.NoThanksButton = Btn("NoThanksButton", t, panel.OnNoThanksButtonPressed, "NO THANKS").gameObject;
        panel.NoThanksButton.transform.localScale = Vector3.zero;
        panel.LevelCompleteButton = Btn("LevelCompleteButton", t, panel.OnLevelCOmpleteButtonPressed, "").gameObject;
        // The level-complete button starts inactive instead of scaled down.
        panel.LevelCompleteButton.SetActive(false);

        panel.TipsEarnedPanel = Img("TipsEarnedPanel", t, false);
        panel.TipsEarnedPanel.transform.localScale = Vector3.zero;
        panel.CompleteLevelText = Label("CompleteLevelText", panel.TipsEarnedPanel.transform, "");
        Label("CashEarnedLabel", panel.TipsEarnedPanel.transform, "CASH EARNED");
        panel.CashEarnedText = Label("CashEarnedText", panel.TipsEarnedPanel.transform, "");
        // CashAnimation sits on the cash earned label.
        panel.CashEarnedText.gameObject.AddComponent<CashAnimation>();
        panel.DoubleEarningButton = Btn("DoubleEarningButton", t, panel.OnCollect2XbuttonPressed, "COLLECT 2X").GetComponent<Image>();
        Img("VideoIcon", panel.DoubleEarningButton.transform);
        panel.DoubleEarningButton.transform.localScale = Vector3.zero;

        panel.CashTextPanel = UI("CashTextPanel", t, false);
        panel.RestratEarnedText = Label("RestartEarnedText", panel.CashTextPanel.transform, "现金收入");
        panel.RestartCollectedText = Label("RestartCollectedText", panel.CashTextPanel.transform, "");
        // The chained assignment sets both restart texts to Color.clear, so they stay transparent
        // until their color changes.
        panel.RestratEarnedText.color = panel.RestartCollectedText.color = Color.clear;

        // The money particle and text templates sit under an inactive child of the panel.
        GameObject prefabs = Obj("GameOverPrefabs", t);
        prefabs.SetActive(false);
        panel.MoneyParticle = Particle("MoneyParticle", prefabs.transform);
        panel.MoneyText = WorldText("MoneyText", prefabs.transform);
        return panel;
    }

    static VIPPanelControl BuildVIPPanel(Transform c)
    {
        GameObject root = Img("VIPPanel", c, false).gameObject;
        Transform t = root.transform;
        // VIPPanelControl rewrites its texts by their order in the panel: these are that order.
        string[] texts = { "VIP", "VIP ACCESS", "3 SUPER CARS", "PERKS", "CASH BONUS", "$250", "DAILY REWARD", "", "", "", "", "" };
        GameObject carPanel = UI("VIPCarPanel", t);
        GameObject perkPanel = UI("PerkPanel", t);
        // The loop makes VIPText0 to VIPText9 from texts[i]: 0 to 2 go under the car panel and 3
        // to 9 under the perk panel. VIPText11 is added later under the root, after the access
        // button.
        for (int i = 0; i < 10; i++)
        {
            Label("VIPText" + i, i < 3 ? carPanel.transform : perkPanel.transform, texts[i]);
        }
        // VIPPanelControl is added only after its labels exist.
        VIPPanelControl vip = root.AddComponent<VIPPanelControl>();
        vip.VIPCarPanel = carPanel;
        vip.PerkPanel = perkPanel;
        // Three car images under the car panel, placed after its three texts.
        vip.VIPCars = Fill(VIPCars, i => Img("VIPCarImage" + i, carPanel.transform).rectTransform);
        Btn("VIPAccessButton", t, vip.OnVIPAccessButtonPressed, "FREE TRIAL");
        Label("VIPText11", t, "");
        Btn("VIPCloseButton", t, vip.OnCloseButtonPressed);
        // The terms button opens its address through vip.OpenUrl. The privacy button has no
        // listener, its label text is an address, and it carries a URLButton.
        vip.SubTerm = Btn("TermsButton", t, () => vip.OpenUrl("https://example.com/terms")).GetComponent<RectTransform>();
        vip.TermsAndUse = Btn("PrivacyPolicyButton", t, null, "https://example.com/privacy").GetComponent<RectTransform>();
        vip.TermsAndUse.gameObject.AddComponent<URLButton>();
        return vip;
    }

    static GarageControl BuildGarage(Transform c, GameObject vipPanel)
    {
        GameObject root = UI("Garage", c, false);
        Transform t = root.transform;
        GameObject scroll = UI("GarageScroll", t);
        ScrollRect sr = scroll.AddComponent<ScrollRect>();
        // Only horizontal scrolling is turned on here.
        sr.horizontal = true;
        SelectedCarPanelControl scpc = BuildSelectedCarPanel(t);
        GameObject indicators = UI("ScrollIndicators", t);
        // Four sections: normal cars split over indices 0 to 9 and 9 to 18, then video cars 0 to 6
        // and VIP cars 0 to 3.
        Image[] sections =
        {
            Section("NormalCars1", scroll.transform, 0, 9, NormalCars, "Normal"),
            Section("NormalCars2", scroll.transform, 9, 18, NormalCars, "Normal"),
            Section("VideoCars", scroll.transform, 0, VideoCars, VideoCars, "Video"),
            Section("VIPCars", scroll.transform, 0, VIPCars, VIPCars, "VIP"),
        };
        // One scroll indicator for each section, so four.
        for (int i = 0; i < sections.Length; i++)
        {
            Img("ScrollIndicator" + i, indicators.transform);
        }
        GameObject top = UI("TopPanel", t);
        Label("GarageTitle", top.transform, "GARAGE");
        GarageControl garage = root.AddComponent<GarageControl>();
        garage.SR = sr;
        garage.SubPanels = sections;
        garage.ScrollIndicators = indicators;
        garage.scrollOnColor = Color.white;
        garage.scrollOffColor = Color.black;
        garage.UnlockTypePanel = Img("UnlockTypePanel", t);
        garage.UnlockTypeText = Label("UnlockTypeText", garage.UnlockTypePanel.transform, "");
        garage.NormalUnlockColor = new Color(0.2f, 0.6f, 1);
        garage.VideoUnlockColor = new Color(1, 0.4f, 0.2f);
        garage.legendarUnlockColor = new Color(1, 0.8f, 0);
        garage.SCPC = scpc;
        garage.TopPanel = top.GetComponent<RectTransform>();
        garage.VIPPanel = vipPanel;
        garage.BackButton = Btn("BackButton", top.transform, garage.OnBackButtonPressed);
        // The scroll control sits on the scroll object and points back at the garage.
        scroll.AddComponent<GarageScrollControl>().Garage = garage;

        // Built as image, control and Button in that order because the click listener is a method
        // of the control, which has to exist first; Btn would add its listener at creation. The
        // button starts inactive.
        RandomUnlockButtonControl random = Img("RandomUnlockButton", t, false).gameObject.AddComponent<RandomUnlockButtonControl>();
        random.InitialScale = 1;
        random.Garage = garage;
        random.gameObject.AddComponent<Button>().onClick.AddListener(random.OnButtonPressed);
        Label("RandomUnlockText", random.transform, "UNLOCK\nRANDOM");
        random.OverlayImage = Img("RandomUnlockOverlay", random.transform);
        garage.RandomUnLockButton = random.GetComponent<Button>();

        // Same build order as the random unlock button, also inactive, with InitialScale 1.
        RewardedVideoButtonControl reward = Img("CashRewardedButton", t, false).gameObject.AddComponent<RewardedVideoButtonControl>();
        reward.InitialScale = 1;
        reward.Garage = garage;
        reward.gameObject.AddComponent<Button>().onClick.AddListener(reward.OnButtonPressed);
        Label("CashRewardedText", reward.transform, "+100");
        reward.OverlayImage = Img("CashRewardedOverlay", reward.transform);
        garage.CashRewardedButton = reward.GetComponent<Button>();

        GameObject prefabs = Obj("GaragePrefabs", t);
        prefabs.SetActive(false);
        // The garage's money particle and text templates sit under an inactive child.
        garage.MoneyParticle = Particle("GarageMoneyParticle", prefabs.transform);
        garage.MoneyText = WorldText("GarageMoneyText", prefabs.transform);
        return garage;
    }

    static Image Section(string name, Transform parent, int min, int max, int total, string kind)
    {
        Image panel = Img(name, parent);
        // The three kinds used here set exactly one of Normal, Video and Legendary, and "VIP" sets
        // Legendary.
        SubGarageControl section = panel.gameObject.AddComponent<SubGarageControl>();
        section.IndexMin = min;
        section.IndexMax = max;
        section.Normal = kind == "Normal";
        section.Video = kind == "Video";
        section.Legendary = kind == "VIP";
        // Both car lists start empty.
        section.UnlockedCar = new List<int>();
        section.LockedCar = new List<int>();
        // Arrays are sized max - min, so NormalCars2 gets 9. Button names count from min, but
        // sprite names count from 0, so NormalCars2's first button, NormalCar9, sits with sprite
        // NormalCarSprite0.
        section.CarSprites = Arts(kind + "CarSprite", max - min);
        section.CarShadowSprites = Arts(kind + "CarShadow", max - min);
        section.CarButtons = Fill(max - min, i => CarButton(kind + "Car" + (min + i), panel.transform, kind == "VIP"));
        return panel;
    }

    static ButtonControl CarButton(string name, Transform parent, bool vip)
    {
        Image image = Img(name, parent);
        ButtonControl button = image.gameObject.AddComponent<ButtonControl>();
        // The listener is added after ButtonControl exists, since it is one of its methods.
        image.gameObject.AddComponent<Button>().onClick.AddListener(button.OnButtonPressed);
        button.selectedBG = Art("SelectedBG");
        button.UnSelectedBG = Art("UnSelectedBG");
        button.selectedColor = new Color(1, 0.8f, 0);
        button.UnselectedColor = Color.white;
        button.SelectionAnimationColor = new Color(0, 1, 0.5f);
        button.CarShadow = Img(name + "Shadow", image.transform);
        button.Car = Img(name + "Image", image.transform);
        // Each button has an unlock display holding insta and video icons and an empty video
        // count.
        button.VideoAndInstaDisplay = Img(name + "Unlock", image.transform);
        button.InstaIcon = Img(name + "InstaIcon", button.VideoAndInstaDisplay.transform);
        button.VideoIcon = Img(name + "VideoIcon", button.VideoAndInstaDisplay.transform);
        button.remainingVideoNumberText = Label(name + "VideoCount", button.VideoAndInstaDisplay.transform, "");
        // Only VIP buttons get VIPCarSprite, which is the car image's rect, and a lock image as
        // VIPPanel; the other buttons leave both fields as they are.
        if (vip)
        {
            button.VIPCarSprite = button.Car.rectTransform;
            button.VIPPanel = Img(name + "Lock", image.transform).gameObject;
        }
        return button;
    }

    static SelectedCarPanelControl BuildSelectedCarPanel(Transform t)
    {
        SelectedCarPanelControl scpc = UI("SelectedCarPanel", t).AddComponent<SelectedCarPanelControl>();
        // The first car display is active. The VIP display and its three images start inactive.
        scpc.FirstCarDisplay = UI("FirstCarDisplay", scpc.transform);
        scpc.FirstCarShadow = Img("FirstCarShadow", scpc.FirstCarDisplay.transform);
        scpc.FirstCar = Img("FirstCar", scpc.FirstCarDisplay.transform);
        scpc.VIPCarDisplay = UI("VIPCarDisplay", scpc.transform, false);
        for (int i = 0; i < VIPCars; i++)
        {
            Img("VIPCarDisplay" + i, scpc.VIPCarDisplay.transform, false);
        }
        scpc.RotateDeco1 = Img("RotateDeco1", scpc.transform).gameObject;
        scpc.rotateDeco2 = Img("RotateDeco2", scpc.transform).gameObject;
        return scpc;
    }

    // ---- prefabs of the game scene ----

    static ParticleSystem Particle(string name, Transform parent)
    {
        // Each particle object also gets a SpriteRenderer.
        GameObject go = Obj(name, parent);
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    static TextMeshPro WorldText(string name, Transform parent)
    {
        // TextMeshPro is the world-space text, unlike the TextMeshProUGUI used on the canvas.
        return Obj(name, parent).AddComponent<TextMeshPro>();
    }

    static TargetWalker BuildCar(Transform p)
    {
        SpriteRenderer body = Sprite("Car", p);
        GameObject car = body.gameObject;
        // Tagged Car, with a Rigidbody2D and a solid, non-trigger 0.8 by 1.6 box.
        car.tag = "Car";
        car.AddComponent<Rigidbody2D>();
        Box(car, 0.8f, 1.6f, false);
        TargetWalker walker = car.AddComponent<TargetWalker>();
        walker.Character = true;
        walker.SR = body;
        walker.CarShadow = Sprite("CarShadow", car.transform).gameObject;
        walker.CarLight = Sprite("CarLight", car.transform).gameObject;
        walker.CarLightShadow = Sprite("CarLightShadow", car.transform).gameObject;
        walker.CarSmoke = Particle("CarSmoke", car.transform);
        walker.SkidMarkColor = Skid();
        walker.collisoinSprite = Art("CollisionCircle");
        walker.LightOnSprite = Art("CarLightOn");
        walker.LightOffSprite = Art("CarLightOff");

        // CarPrefabs is a sibling of the car under the inactive Prefabs root, not a child of the
        // car.
        GameObject prefabs = Obj("CarPrefabs", p);
        walker.SkidMark = Obj("SkidMark", prefabs.transform);
        walker.SkidMark.AddComponent<TrailRenderer>();
        walker.MoneyParticle = Particle("CarMoneyParticle", prefabs.transform).gameObject;
        walker.CarDestroyParticle = Particle("CarDestroyParticle", prefabs.transform).gameObject;
        walker.CashText = WorldText("CashText", prefabs.transform);

        CarChanger changer = car.AddComponent<CarChanger>();
        changer.Car = walker;
        changer.CarSmoke = walker.CarSmoke.gameObject;
        changer.NormalSkidMarkColor = Skid();
        changer.VIPSkidMarkColors = Fill(VIPCars, i => Skid());
        // Sprite arrays are sized by class: 18 normal, 6 video and 3 VIP. Bottom light colors are
        // all white, and positions are all 0 from new float arrays.
        changer.NormalCarLightOffSprites = Arts("NormalCarOff", NormalCars);
        changer.NormalCarLightOnSprites = Arts("NormalCarOn", NormalCars);
        changer.NormalCarShadowSprites = Arts("NormalCarShadow", NormalCars);
        changer.NormalCarBottomLightColors = Fill(NormalCars, i => Color.white);
        changer.NormlCarBottomLightPosition = new float[NormalCars];
        changer.VideoCarLightOffSprites = Arts("VideoCarOff", VideoCars);
        changer.VideoCarLightOnSprites = Arts("VideoCarOn", VideoCars);
        changer.VideoCarShadowSprites = Arts("VideoCarShadow", VideoCars);
        changer.VideoCarBottomLightColors = Fill(VideoCars, i => Color.white);
        changer.VideoCarBottomLightPosition = new float[VideoCars];
        changer.VIPCarLightOffSprites = Arts("VIPCarOff", VIPCars);
        changer.VIPCarLightOnSprites = Arts("VIPCarOn", VIPCars);
        changer.VIPCarShadowSprites = Arts("VIPCarShadow", VIPCars);
        changer.VIPCarBottomLightColors = Fill(VIPCars, i => Color.white);
        changer.VIPCarBottomLightPosition = new float[VIPCars];
        // Three VIP decoration sprites sit on the car itself, one per VIP car.
        changer.VIPOObjectToActivate = Fill(VIPCars, i => Sprite("VIPCarDeco" + i, car.transform).gameObject);
        car.AddComponent<ShadowControl>().CarShadow = walker.CarShadow;
        return walker;
    }

    static LevelGenerator BuildLevelGenerator(Transform p)
    {
        LevelGenerator generator = Obj("LevelGenerator", p).AddComponent<LevelGenerator>();
        GameObject roads = Obj("RoadPieces", p);
        Transform r = roads.transform;
        // The start line sits at y 4 on its road.
        generator.StartRoad = Road("StartRoad", r);
        LineMark("StartLine", "Start", "START", generator.StartRoad.transform, 4);
        generator.StraightRoad = Road("StraightRoad", r);
        // The cone at (-0.5, 4) has a 0.3 trigger box and disableOnColllide set. The arrow at
        // (1.2, 2) only gets the up-down flag.
        SpriteDisabler cone = Sprite("Cone", generator.StraightRoad.transform, -0.5f, 4).gameObject.AddComponent<SpriteDisabler>();
        cone.disableOnColllide = true;
        Box(cone.gameObject, 0.3f, 0.3f, true);
        Sprite("Arrow", generator.StraightRoad.transform, 1.2f, 2).gameObject.AddComponent<SpriteDisabler>().UpdownAnimationY = true;

        generator.PickUpRoad = Road("PickUpRoad", r);
        PickUpLineControl pickUp = Obj("PickUpLine", generator.PickUpRoad.transform).AddComponent<PickUpLineControl>();
        // On the pick-up line, the PickUp strip lies at y 1 and the Stop strip at y 5.5, both 3
        // wide. The man point is at (1.6, 5) on the right.
        Zone("PickUpZone", "PickUp", pickUp.transform, 0, 1, 3, 0.4f);
        Zone("PickUpStop", "Stop", pickUp.transform, 0, 5.5f, 3, 0.2f);
        pickUp.IC = Obj("ManPoint", pickUp.transform, 1.6f, 5).AddComponent<IndexControl>();
        pickUp.IC.right = true;

        // DropRoadStraight puts its drop point on the left (side -1) and marks it middle; DropRoad
        // puts it on the right.
        generator.DropRoads = new[] { DropRoad("DropRoadStraight", r, -1, true), DropRoad("DropRoad", r, 1, false) };
        // Three car crossings, differing only in followPath and flyOver, plus one train crossing.
        generator.CrossingRoads = new[]
        {
            Crossing("CarCrossing", r, false, false),
            Crossing("PathCarCrossing", r, true, false),
            Crossing("FlyOverCrossing", r, false, true),
            TrainCrossing("TrainCrossing", r),
        };
        generator.FinishRoad = Road("FinishRoad", r);
        // The finish line is built the same way as the start line, but at y 2.
        LineMark("FinishLine", "Finish", "FINISH", generator.FinishRoad.transform, 2);
        return generator;
    }

    // A road piece: a straight path up through three control points, 8 units long.
    static PathPoints Road(string name, Transform parent)
    {
        PathPoints road = Sprite(name, parent).gameObject.AddComponent<PathPoints>();
        // The gap of 8 on y equals the y of the path's last point below.
        road.nextPlaceGap = new Vector3(0, 8, 0);
        // Pointer positions lie 2.5 units left and right of centre, at y 4 for plain pieces and y
        // 1.5 for crossings.
        road.PointerPositionLeft = new Vector3(-2.5f, 4, 0);
        road.PointerPositionRight = new Vector3(2.5f, 4, 0);
        road.PointerPositionLeftCrossing = new Vector3(-2.5f, 1.5f, 0);
        road.PointerPositionRightCrossing = new Vector3(2.5f, 1.5f, 0);
        road.m_pathController = Path("Path", road.transform, new Vector2(0, 0.5f), new Vector2(0, 4), new Vector2(0, 8));
        return road;
    }

    static FollowPath Path(string name, Transform parent, params Vector2[] points)
    {
        FollowPath path = Obj(name, parent).AddComponent<FollowPath>();
        // Curves use 10 segments. Points become child transforms named like PathPoint0, in the
        // order given.
        path.segmentsForCurve = 10;
        path.points = Fill(points.Length, i => Obj(name + "Point" + i, path.transform, points[i].x, points[i].y).transform);
        return path;
    }

    static void LineMark(string name, string tag, string text, Transform road, float y)
    {
        GameObject line = Sprite(name, road, 0, y).gameObject;
        // A trigger 4 wide and 0.3 high, tagged with the line's tag.
        Box(line, 4, 0.3f, true, tag);
        Obj(name + "Text", line.transform).AddComponent<TextMesh>().text = text;
        // The same StartLineControl serves both the start and the finish lines.
        StartLineControl control = line.AddComponent<StartLineControl>();
        control.FadeObject = Sprite(name + "Fade", line.transform).gameObject;
    }

    static PathPoints DropRoad(string name, Transform parent, float side, bool middle)
    {
        PathPoints road = Road(name, parent);
        DropLineControl drop = Obj("DropLine", road.transform).AddComponent<DropLineControl>();
        Zone("DropZone", "Drop", drop.transform, 0, 1, 3, 0.4f);
        Zone("DropStop", "Stop", drop.transform, 0, 5.5f, 3, 0.2f);
        // side is -1 or 1: the detector sits at x = side and the drop point at 1.6 × side, so side
        // -1 gives -1.6.
        Zone("ManDropDetector", "ManDropDetector", drop.transform, side, 4.6f, 0.2f, 2);
        GameObject point = Zone("ManDropPoint", "ManDropPoint", drop.transform, 1.6f * side, 4.6f, 0.3f, 0.3f);
        drop.IG = point.AddComponent<IndexControl>();
        // right is true only for a positive side.
        drop.IG.right = side > 0;
        drop.IG.middle = middle;
        return road;
    }

    static PathPoints Crossing(string name, Transform parent, bool followPath, bool flyOver)
    {
        PathPoints road = Road(name, parent);
        CrossingControl crossing = road.gameObject.AddComponent<CrossingControl>();
        Sprite(name + "CrossRoad", road.transform, 0, 4);
        GameObject container = Obj("EnemyCars", road.transform);
        GameObject prefabs = Obj("EnemyCarPrefabs", road.transform);
        prefabs.SetActive(false);
        // The spawner sits at (-7, 4), left of the road at the crossing's height, turned -90
        // degrees about z.
        CarSpawner spawner = Obj("CarSpawner", road.transform, -7, 4).AddComponent<CarSpawner>();
        spawner.transform.localEulerAngles = new Vector3(0, 0, -90);
        spawner.CC = crossing;
        spawner.EnemyCarsContainer = container;
        spawner.isFlyOver = flyOver;
        spawner.spawnRateMin = 1.6f;
        spawner.SpawnRateMax = 2.6f;
        // Eleven enemy templates: EnemyCar0 to EnemyCar9, 1.6 long, and at index 10 the Truck, 2.4
        // long.
        spawner.EnemmyCars = Fill(11, i => EnemyCar(i < 10 ? "EnemyCar" + i : "Truck", prefabs.transform, i < 10 ? 1.6f : 2.4f));
        if (followPath)
        {
            spawner.followPath = true;
            // The cross path starts at the spawner's point (-7, 4), bends through (-2, 3) and (2,
            // 5), and ends at (7, 4).
            spawner.m_pathController = Path("CrossPath", road.transform, new Vector2(-7, 4), new Vector2(-2, 3), new Vector2(2, 5), new Vector2(7, 4));
        }
        return road;
    }

    static GameObject EnemyCar(string name, Transform parent, float length)
    {
        GameObject car = Sprite(name, parent).gameObject;
        Sprite(name + "Shadow", car.transform);
        car.AddComponent<Rigidbody2D>();
        // A solid box tagged EnemyCar, 0.8 wide with the given length.
        Box(car, 0.8f, length, false, "EnemyCar");
        car.AddComponent<EnemyCarControl>();
        // The follow script starts disabled.
        car.AddComponent<EnemyCarFollowScript>().enabled = false;
        return car;
    }

    static PathPoints TrainCrossing(string name, Transform parent)
    {
        PathPoints road = Road(name, parent);
        CrossingControl crossing = road.gameObject.AddComponent<CrossingControl>();
        Sprite("RailTrack", road.transform, 0, 4);
        GameObject container = Obj("Trains", road.transform);
        GameObject prefabs = Obj("TrainPrefabs", road.transform);
        prefabs.SetActive(false);
        // The train spawner sits at the crossing's centre (0, 4), turned 90 degrees, and its
        // rotation field is also 90.
        TrainSpwaner spawner = Obj("TrainSpawner", road.transform, 0, 4).AddComponent<TrainSpwaner>();
        spawner.transform.localEulerAngles = new Vector3(0, 0, 90);
        spawner.rotation = 90;
        spawner.CC = crossing;
        spawner.EnemyCarsContainer = container;
        spawner.spawnRateMin = 4;
        spawner.SpawnRateMax = 6;
        // The train is built by EnemyCar, so it is also tagged EnemyCar, and it is 5 long.
        spawner.train = EnemyCar("Train", prefabs.transform, 5);
        return road;
    }

    static LocationControl LocationLine(string name, Transform parent)
    {
        LocationControl line = Sprite(name, parent).gameObject.AddComponent<LocationControl>();
        // The indicator is the line's own SpriteRenderer.
        line.LocationIndiator = line.GetComponent<SpriteRenderer>();
        line.locationText = WorldText(name + "Text", line.transform);
        return line;
    }

    static ManSpawner BuildManSpawner(Transform p)
    {
        ManSpawner spawner = Obj("ManSpawner", p).AddComponent<ManSpawner>();
        // Both point lists start empty.
        spawner.PickUpPoints = new List<PickUpLineControl>();
        spawner.DropOffPoints = new List<DropLineControl>();
        GameObject bubbles = Obj("Bubbles", p);
        // The two speech bubbles are shared by all eight men and start at scale zero.
        GameObject inspire = Sprite("InspireText", bubbles.transform).gameObject;
        inspire.transform.localScale = Vector3.zero;
        WorldText("InspireTextLabel", inspire.transform);
        inspire.AddComponent<SpriteChanger>().sprite = Art("DestinationBubble");
        GameObject lastInspire = Sprite("LastLocationInspireText", bubbles.transform).gameObject;
        lastInspire.transform.localScale = Vector3.zero;
        WorldText("LastLocationInspireTextLabel", lastInspire.transform);
        // Man0 to Man7 go under the Prefabs root, each with a 0.5 trigger box and a four-frame
        // walk.
        spawner.Men = Fill(8, i =>
        {
            SpriteRenderer body = Sprite("Man" + i, p);
            Box(body.gameObject, 0.5f, 0.5f, true);
            body.gameObject.AddComponent<SpriteAnimator>().sprites = Arts("Man" + i + "Walk", 4);
            ManController man = body.gameObject.AddComponent<ManController>();
            man.InspireText = inspire;
            man.LastLocationInspireText = lastInspire;
            man.popUpManSprite = Art("Man" + i + "PopUp");
            return man;
        });
        return spawner;
    }

    static LastDestinationControl BuildLastDestination(Transform p)
    {
        GameObject root = Obj("LastDestination", p);
        root.tag = "LastDestination";
        LastDestinationControl destination = root.AddComponent<LastDestinationControl>();
        destination.Monument = Sprite("Monument", root.transform).gameObject;
        destination.LocationName = LocationLine("LocationName", root.transform);
        // 11, taken from Monuments.
        int cities = Monuments.Length;
        // Monument positions are all zero vectors.
        destination.monumentPosition = new Vector3[cities];
        destination.locationNamePosition = Fill(cities, i => new Vector3(0, -1.5f, 0));
        destination.monumentScale = Fill(cities, i => 1f);
        destination.locationGap = Fill(cities, i => new Vector3(3, 0, 0));
        destination.monumentSprite = Arts("Monument", cities);
        destination.ParticlePadding = Fill(cities, i => new Vector3(1.5f, 2, 0));
        // Three fireworks under the Prefabs root.
        destination.MonumentParticle = Fill(3, i => Particle("Firework" + i, p).gameObject);
        destination.PlacementType = Fill(cities, i => 1);
        int normals = NormalLocations.Length;
        destination.NormalMonumentPosition = new Vector3[normals];
        destination.NormalLocationNamePosition = Fill(normals, i => new Vector3(0, -1.5f, 0));
        destination.NormalMonumentScale = Fill(normals, i => 1f);
        destination.NormalLocationGap = Fill(normals, i => new Vector3(3, 0, 0));
        destination.NormalMonumentSprite = Arts("NormalMonument", normals);
        destination.NormalMonumentName = NormalLocations;
        // NormalPlacementType alternates 0, 1, 0, 1 over the ten entries, while PlacementType is 1
        // for every city.
        destination.NormalPlacementType = Fill(normals, i => i % 2);
        return destination;
    }

    static LocationGenerator BuildLocationGenerator(Transform p)
    {
        LocationGenerator generator = Obj("LocationGenerator", p).AddComponent<LocationGenerator>();
        // Eight location sprites, LocationSprite0 to LocationSprite7.
        generator.locationSprite = Arts("LocationSprite", 8);
        // One list instance backs all ten city fields, so a change made through one shows through
        // all of them.
        List<string> names = new List<string>(CityLocations);
        generator.NewYorkLocations = names;
        generator.SydneyLocations = names;
        generator.LondonLocations = names;
        generator.Paris_Locations = names;
        generator.CairoLocations = names;
        generator.PisaLocations = names;
        generator.MoscowLocations = names;
        generator.AgraLocations = names;
        generator.SanFranciscoLocqtions = names;
        generator.BrazilLocations = names;
        // One index for each of CityLocations' six entries.
        generator.Location_Index = new List<int> { 0, 1, 2, 3, 4, 5 };
        return generator;
    }

    // ---- scene 2: the web view test scene ----

    static void BuildWebViewTestScene()
    {
        GameObject root = UI("WebViewTestScene", null);
        WebViewTestScene test = root.AddComponent<WebViewTestScene>();
        // A single button that passes its own name to OnButtonClick.
        Btn("ViewWebsite", root.transform, () => test.OnButtonClick("ViewWebsite"), "View Website");
    }
}
