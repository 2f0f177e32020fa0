/*
 * Drives the end-of-run overlay. When enabled, it localizes known labels and, after a delay,
 * either offers a paid continue with a five-second countdown or goes straight to the ad check and
 * the result view. Update keeps the double-cash button in step with rewarded-video availability
 * and runs the countdown. Countdown expiry and the No Thanks button both go through
 * showInterestitial to OpenLevelCompleteButton, which shows the level-complete or restart view.
 * The continue button hands off to GameManager.GiveSecondChance, the result button may open a
 * review prompt and reloads the scene, and OnDisable hides everything for the next showing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GameOverPanelControl : MonoBehaviour
{
    public static GameOverPanelControl Instance;
    public GameCanvasControl GCC;
    public TargetWalker Car;
    public GameObject SecondChancePanel, NoThanksButton, LevelCompleteButton;
    public Image FillCircle;
    /// <summary>
    /// Seconds elapsed on the continue countdown. The fill is (5 - counter) / 5, so 0 s gives a
    /// full circle, 2.5 s gives 0.5 and 5 s gives 0.
    /// </summary>
    public float SeceondChanceCounter;
    bool activateTimer;
    private const float SecondChanceMaxTime = 5;
    /// <summary>
    /// Set when the continue offer is first shown. No code in this class clears it, and ResetPanel
    /// does not touch it.
    /// </summary>
    bool secondChanceTaken;
    public Text CompleteLevelText, CashEarnedText;
    public Image TipsEarnedPanel, DoubleEarningButton;
    bool isRewardedVideoAvailable;
    public ParticleSystem MoneyParticle;
    public TextMeshPro MoneyText;
    public GameObject CashTextPanel;
    public Text RestartCollectedText, RestratEarnedText;
    /// <summary>
    /// Once set, Update keeps the double-cash button disabled even when a rewarded video is
    /// available.
    /// </summary>
    bool Money2XCollected;
    public AudioSource ASContinue;
    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // FindObjectsOfType returns only active objects, but each of them is searched including
        // inactive children. Only labels that exactly match one of the four English strings are
        // replaced.
        foreach (GameObject g in FindObjectsOfType(typeof(GameObject)) as GameObject[])
        {
            Text[] t = g.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i].text == "CASH EARNED")
                    t[i].text = "现金收入";
                else if (t[i].text == "COLLECT 2X")
                    t[i].text = "双倍收入";
                else if (t[i].text == "CONTINUE?")
                    t[i].text = "继续?";
                else if (t[i].text == "NO THANKS")
                    t[i].text = "不用了谢谢";

            }
        }
        // Cached for OpenLevelCompleteButton. Update refreshes it every frame.
        isRewardedVideoAvailable = Singleton<AdController>.Instance.isRewardedAvailable();
        FillCircle.fillAmount = (SecondChanceMaxTime - SeceondChanceCounter) / SecondChanceMaxTime;
        float delay = 1.25f;
        if (Car.LevelComplete)
            delay = 1.6f;
        // A zero-length fade with a delay acts as a timer. The callback runs after 1.25 s, or
        // after 1.6 s when the level was completed.
        GetComponent<Image>().DOFade(0, 0).SetDelay(delay).OnComplete(() =>
        {
            Singleton<GDPRConsentManager>.Instance.EnablefixConsentAlertWindow();
            // The continue offer requires all four conditions: MenDropped is positive, the offer
            // has not been shown yet, a rewarded ad is ready at this moment (checked again, not
            // the cached value), and the level is not complete. Otherwise the flow skips to the ad
            // check and the result view.
            if (Car.MenDropped > 0 && !secondChanceTaken && Singleton<AdController>.Instance.isRewardedAvailable() && !Car.LevelComplete)
            {
                if (GCC.CashCollectedInThisRun > 0)
                {
                    RestartCollectedText.text = "￥" + GCC.CashCollectedInThisRun.ToString();
                    RestartCollectedText.DOFade(1, 0.25f);
                    RestratEarnedText.DOFade(1, 0.25f);
                }
                // Dims the backdrop to 0.75 alpha immediately.
                GetComponent<Image>().DOFade(0.75f, 0);
                SecondChancePanel.transform.DOScale(0.9f, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    // The countdown starts only once the panel has finished scaling in, and No
                    // Thanks appears 0.5 s later. The tween ids let ResetPanel and
                    // OpenLevelCompleteButton cancel these pending tweens if the panel moves on
                    // first.
                    activateTimer = true;
                    NoThanksButton.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0.5f).SetDelay(0.5f).SetId("NoThanksButtonFade");
                    NoThanksButton.transform.DOScale(1, 0).SetDelay(0.5f).SetId("NoThanksButtonBig");
                });
                secondChanceTaken = true;
                CashTextPanel.SetActive(true);
            }
            else
            {
                showInterestitial();
            }

        });
    }

    public void OpenLevelCompleteButton()
    {
        GetComponent<Image>().DOFade(0.75f, 0).OnComplete(() =>
        {
            CashTextPanel.SetActive(true);
        });
        // Kills the pending No Thanks tweens so a delayed tween cannot bring the button back over
        // the result view.
        DOTween.Kill("NoThanksButtonFade", false);
        DOTween.Kill("NoThanksButtonBig", false);
        LevelCompleteButton.transform.localScale = Vector3.one;
        LevelCompleteButton.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0.25f);
        if (Car.LevelComplete)
        {
            LevelCompleteButton.transform.GetChild(0).GetComponent<Text>().text = "点击继续";
            TipsEarnedPanel.transform.DOScale(0.9f, 0.25f).SetEase(Ease.OutBack);
            TipsEarnedPanel.gameObject.SetActive(true);
            CashEarnedText.GetComponent<CashAnimation>().endValue = GCC.CashCollectedInThisRun;
            DoubleEarningButton.transform.DOScale(0.9f, 0.25f).SetEase(Ease.OutBack);
            if (isRewardedVideoAvailable)
            {
                DoubleEarningButton.GetComponent<Button>().interactable = true;
                DoubleEarningButton.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0);
                DoubleEarningButton.transform.GetChild(1).GetComponent<Image>().DOFade(1, 0);
            }
            else
            {
                DoubleEarningButton.GetComponent<Button>().interactable = false;
                DoubleEarningButton.transform.GetChild(0).GetComponent<Text>().DOFade(0.5f, 0);
                DoubleEarningButton.transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0);
            }
            CompleteLevelText.DOFade(1, 0.25f);
            // Shows one less than the stored CurrentLevel. For example, a stored 6 displays level
            // 5.
            CompleteLevelText.text = "等级 " + (PlayerPrefs.GetInt("CurrentLevel") - 1).ToString() + " 完成";
        }
        else
        {
            if (GCC.CashCollectedInThisRun > 0)
            {
                RestartCollectedText.text = "￥" + GCC.CashCollectedInThisRun.ToString();
                RestartCollectedText.DOFade(1, 0.25f);
                RestratEarnedText.DOFade(1, 0.25f);
            }
            LevelCompleteButton.transform.GetChild(0).GetComponent<Text>().text = "点击重新开始";
        }
        LevelCompleteButton.SetActive(true);
        // Games are counted twice: persistently and per session. OnLevelCOmpleteButtonPressed
        // reads both counts to time the review prompt.
        int GamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        PlayerPrefs.SetInt("GamesPlayed", GamesPlayed + 1);
        DeviceSupport.Instance.GamesPlayed++;
    }

    /// <summary>
    /// Both rules require an interstitial to be available. Under the default rule, an ad shows when
    /// AdTimer is at least 10 or at least two games were played this session. When
    /// DifferentRuleApplied is true, AdTimer must instead reach IntrestitialDelay. The result view
    /// opens whether or not an ad was shown.
    /// </summary>
    void showInterestitial()
    {
        if (!Singleton<AdController>.Instance.DifferentRuleApplied && Singleton<AdController>.Instance.isInterstitialAvailable())
        {
            if (TimerManager.Instance.AdTimer >= 10 || DeviceSupport.Instance.GamesPlayed >= 2)
            {
                Singleton<AdController>.Instance.ShowInterstitial();
            }
        }
        else if (TimerManager.Instance.AdTimer >= Singleton<AdController>.Instance.IntrestitialDelay && Singleton<AdController>.Instance.isInterstitialAvailable())
        {
            Singleton<AdController>.Instance.ShowInterstitial();
        }
        OpenLevelCompleteButton();
    }


    void OnDisable()
    {
        ResetPanel();
    }
    void Update()
    {
        // Runs every frame whether or not the level was completed, so the double-cash button
        // follows ad availability until Give2XMoney locks it.
        isRewardedVideoAvailable = Singleton<AdController>.Instance.isRewardedAvailable();
        if (isRewardedVideoAvailable && !Money2XCollected)
        {
            DoubleEarningButton.GetComponent<Button>().interactable = true;
            DoubleEarningButton.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0);
            DoubleEarningButton.transform.GetChild(1).GetComponent<Image>().DOFade(1, 0);
        }
        else
        {
            DoubleEarningButton.GetComponent<Button>().interactable = false;
            DoubleEarningButton.transform.GetChild(0).GetComponent<Text>().DOFade(0.5f, 0);
            DoubleEarningButton.transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0);
        }
        if (activateTimer)
        {
            // The continue sound plays only while the countdown runs with audio on. In every other
            // frame the source is disabled.
            if (SettingsPanelControl.Instance.AudioOn)
                ASContinue.enabled = true;
            SeceondChanceCounter += Time.deltaTime;
            FillCircle.fillAmount = (SecondChanceMaxTime - SeceondChanceCounter) / SecondChanceMaxTime;
            // Expiry repeats the No Thanks sequence: shrink the panel, fade the label, then check
            // for an ad and open the result view.
            if (SeceondChanceCounter >= SecondChanceMaxTime)
            {
                activateTimer = false;
                SecondChancePanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);
                NoThanksButton.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0.25f).OnComplete(() =>
                {
                    NoThanksButton.transform.localScale = Vector3.zero;
                    showInterestitial();
                });
            }
        }
        else
        {
            ASContinue.enabled = false;
        }
    }
    //button calling section
    public void OnCollect2XbuttonPressed()
    {
        Debug.Log("完成双倍金币");
        Give2XMoney();
    }
    public void Give2XMoney()
    {
        Money2XCollected = true;
        DoubleEarningButton.transform.localScale = 0.9f * Vector3.one;
        DoubleEarningButton.GetComponent<Button>().interactable = false;
        DoubleEarningButton.transform.GetChild(0).GetComponent<Text>().DOFade(0.5f, 0);
        DoubleEarningButton.transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0);
        // Adds CashCollectedInThisRun through updateCashAmount, then reads the field again for the
        // counter and the floating text.
        GCC.updateCashAmount(GCC.CashCollectedInThisRun);
        CashEarnedText.GetComponent<CashAnimation>().endValue = GCC.CashCollectedInThisRun;
        AudioManager.Instance.playSFX("RewardedButton", 0.5f);
        ParticleSystem MP = Instantiate(MoneyParticle);
        MP.transform.position = DoubleEarningButton.transform.position;
        MP.GetComponent<Renderer>().sortingOrder = 21;
        TextMeshPro newMoneyText = Instantiate(MoneyText);
        newMoneyText.transform.position = DoubleEarningButton.transform.position;
        // The floating text shows half of CashCollectedInThisRun as read after updateCashAmount.
        // For example, a value of 200 at that point shows +100.
        newMoneyText.text = "+" + (GCC.CashCollectedInThisRun / 2).ToString();
        // The text fades in over 0.5 s, holds for 1 s and fades out over 0.25 s, while rising 1.25
        // units with an overshoot ease.
        newMoneyText.DOFade(1, 0.5f).OnComplete(() =>
        {
            newMoneyText.DOFade(0, 0.25f).SetDelay(1);
        });
        newMoneyText.transform.DOMoveY(newMoneyText.transform.position.y + 1.25f, 0.5f).SetEase(Ease.OutBack);
        if (SettingsPanelControl.Instance.VibrationOn)
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
    }
    /// <summary>
    /// Returns the panels, buttons and backdrop to hidden and stops the countdown.
    /// SeceondChanceCounter, secondChanceTaken and Money2XCollected keep their values.
    /// </summary>
    public void ResetPanel()
    {
        DOTween.Kill("NoThanksButtonFade", false);
        DOTween.Kill("NoThanksButtonBig", false);
        SecondChancePanel.transform.localScale = Vector3.zero;
        NoThanksButton.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0);
        NoThanksButton.transform.localScale = Vector3.zero;
        LevelCompleteButton.transform.localScale = Vector3.zero;
        LevelCompleteButton.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0);
        LevelCompleteButton.SetActive(false);
        GetComponent<Image>().DOFade(0, 0);
        RestartCollectedText.DOFade(0, 0);
        RestratEarnedText.DOFade(0, 0);
        CashTextPanel.SetActive(false);
        activateTimer = false;

    }
    public void OnNoThanksButtonPressed()
    {
        activateTimer = false;
        SecondChancePanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);
        NoThanksButton.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0.25f).OnComplete(() =>
        {
            NoThanksButton.transform.localScale = Vector3.zero;
            showInterestitial();
        });
    }
    public void OnLevelCOmpleteButtonPressed()
    {

        int GamesPlayedForSession = DeviceSupport.Instance.GamesPlayed;
        int GamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        // Each branch is worked through with the two game counts. A persistent count that is a
        // multiple of 10, reached on exactly the fourth game of this session, defers the prompt:
        // for example, 20 and 4 sets the flag. A multiple of 10 otherwise (20 and 7), or a
        // deferred flag, shows the review panel. That needs no review given yet, fewer than three
        // showings and a network connection. The flag is cleared either way, and the scene then
        // reloads.
        if (GamesPlayed % 10 == 0 && GamesPlayedForSession == 4)
        {
            //Show prompt in next session if this is the first session's 10th game
            DeviceSupport.Instance.showRateOnNextSession = true;
        }
        else if (GamesPlayed % 10 == 0 || DeviceSupport.Instance.showRateOnNextSession)
        {
            int timesReviewPanelOpenedAlready = PlayerPrefs.GetInt("AndroidReviewAppearNum");
            bool AndroidReviewGiven = PlayerPrefs.GetInt("AndroidReviewGiven") == 1;
            bool connection = Application.internetReachability != NetworkReachability.NotReachable;
            if (!AndroidReviewGiven && timesReviewPanelOpenedAlready < 3)
            {
                if (connection)
                {
                    PurchaseHandler.Instance.OpenAndroidReviewPanel();
                    PlayerPrefs.SetInt("AndroidReviewAppearNum", PlayerPrefs.GetInt("AndroidReviewAppearNum") + 1);
                }
            }
            DeviceSupport.Instance.showRateOnNextSession = false;
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void OnSecondChanceButtonPressed()
    {
        Debug.Log("看视频继续");

        // Stopping the timer first keeps countdown expiry from also opening the result view.
        // GameManager performs the revive only when DeadCrossing is set.
        activateTimer = false;
        GameManager.Instance.GiveSecondChance();
    }
}
