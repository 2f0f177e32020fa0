/*
 * Drives the home screen's entry and exit animations with DOTween and reflects saved PlayerPrefs
 * state on its buttons. EnableHomePanel starts a looping pulse on the tap prompt and slides the
 * paired left and right button lists in with staggered delays. It then refreshes the indicator and
 * VIP label through CheckForButtonState and hides several buttons by GameObject name.
 * DiableHomePanel kills the tagged tweens, slides and fades everything out, then deactivates the
 * object half a second later. The button handlers play a click sound and open the VIP, leaderboard
 * or purchase flows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class HomePanelControl : MonoBehaviour
{
    

    public static HomePanelControl Instance;
    /// <summary>
    /// LeftSideButtons and RightSideButtons are walked with the same index, so RightSideButtons
    /// needs at least as many entries as LeftSideButtons.
    /// </summary>
    public Image[] LeftSideButtons;
    public Image[] RightSideButtons;
    public GameObject IndicatorPanel;
    public Image taptext;
    public GameObject VIPPanel;
    public Text VIPAccessText;
    public Button NoAdsButton;

    private void Awake()
    {
        Instance = this;
    }

     public void EnableHomePanel()
    {
        // Fades the prompt to full alpha, then to half alpha, one second each, and repeats forever
        // as a yoyo. The id lets DiableHomePanel kill it by name.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(taptext.DOFade(1f, 1f));
        sequence.Append(taptext.DOFade(0.5f, 1f));
        sequence.SetLoops(-1, LoopType.Yoyo).SetId("TaptextAnimation");

        // Each button starts 0.05 s after the previous one, alternating sides: left 0 at 0 s,
        // right 0 at 0.05 s, left 1 at 0.10 s, right 1 at 0.15 s.
        float currentTime = 0f;
        for (int i = 0; i < LeftSideButtons.Length; i++)
        {
            // Left buttons settle at x = 160 and right buttons at x = -160, with an OutBack
            // overshoot.
            LeftSideButtons[i].rectTransform.DOAnchorPosX(160f, 0.25f).SetDelay(currentTime).SetEase(Ease.OutBack).SetId("ButtonAppearAnimation");
            currentTime = currentTime + 0.05f;
            RightSideButtons[i].rectTransform.DOAnchorPosX(-160f, 0.25f).SetDelay(currentTime).SetEase(Ease.OutBack).SetId("ButtonAppearAnimation");
            currentTime = currentTime + 0.05f;
        }
        CheckForButtonState();

        NoAdsButton.gameObject.SetActive(false);

        // FindObjectsOfType returns only active objects, so a button that is already inactive is
        // simply skipped.
        foreach (var item in FindObjectsOfType(typeof(Button)) as Button[])
        {
            if (item.gameObject.name == "LeaderBoardButton")
                item.gameObject.SetActive(false);
            if (item.gameObject.name == "RestorePurchaseButton")
                item.gameObject.SetActive(false);
            if (item.gameObject.name == "GDPRButton")
                item.gameObject.SetActive(false);
        }
    }

    public void DiableHomePanel()
    {
        // Killing the entry tweens first stops them from pulling the buttons back while the exit
        // tweens run.
        DOTween.Kill("ButtonAppearAnimation");
        DOTween.Kill("TaptextAnimation");
        float currentTime = 0f;

        for (int i = 0; i < LeftSideButtons.Length; i++)

        {
            // Exit mirrors entry: left buttons go to -160 and right buttons to 160 with InBack,
            // and each image fades out over 0.5 s.
            LeftSideButtons[i].rectTransform.DOAnchorPosX(-160, 0.25f).SetDelay(currentTime).SetEase(Ease.InBack);
            LeftSideButtons[i].DOFade(0, 0.5f).SetDelay(currentTime);
            if (LeftSideButtons[i].transform.childCount != 0)
            {
                // Left buttons fade every Image under their first child. Right buttons expect a
                // Text as the first child and Images under the second child.
                foreach (Transform child in LeftSideButtons[i].transform.GetChild(0))
                {
                    child.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(currentTime);
                }
            }
            currentTime = currentTime + 0.05f;

            RightSideButtons[i].rectTransform.DOAnchorPosX(160, 0.25f).SetDelay(currentTime).SetEase(Ease.InBack);
            RightSideButtons[i].DOFade(0, 0.5f).SetDelay(currentTime);
            if (RightSideButtons[i].transform.childCount != 0)
            {
                RightSideButtons[i].transform.GetChild(0).GetComponent<Text>().DOFade(0, 0.5f).SetDelay(currentTime);
                foreach (Transform child in RightSideButtons[i].transform.GetChild(1))
                {
                    child.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(currentTime);
                }
            }
            currentTime = currentTime + 0.05f;
        }
        taptext.DOFade(0f, 0.25f);
        
        // DisableHomeScreen is called by name, so renaming that method silently stops the panel
        // from being deactivated.
        Invoke("DisableHomeScreen", 0.5f);
    }

    void DisableHomeScreen()
    {
        this.gameObject.SetActive(false);
    }

    public void OnVIPButtonPressed()
    {
        // A missing VIP key reads as 0, so VIP counts as inactive until it is set. Once VIP is
        // active, pressing the button does nothing, not even the sound.
        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            AudioManager.Instance.playSFX("Button", 0.5f);
            VIPPanel.SetActive(true);
        }
    }
     public void OnLeaderBoardButtonPressed()
    {
        // The leaderboard step is skipped when no manager exists, but the click sound still plays.
        if (LeaderBoardManager.Instance)
        {
            LeaderBoardManager.Instance.showLeaderBoard();
        }
        AudioManager.Instance.playSFX("Button", 0.5f);
    }

    public void onNoAdsButtonPressed()
    {
        AudioManager.Instance.playSFX("Button", 0.5f);
        PurchaseHandler.Instance.EnableIAPLoadingPanel();
    }

    public void CheckForButtonState()
    {
        // The indicator shows when cash is at least 1000 and some normal car is still locked, or
        // when IndicatorForVIP is 1. For example, 1200 cash with 10 of 16 cars unlocked shows it.
        if ((PlayerPrefs.GetInt("Cash") >= 1000 && !allNormalCarsUnlocked()) || PlayerPrefs.GetInt("IndicatorForVIP") == 1)
        {
            IndicatorPanel.SetActive(true);
        }
        else
        {
            IndicatorPanel.SetActive(false);
        }


        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            VIPAccessText.text = "VIP 通道";
            VIPAccessText.fontSize = 52;
        }
        else
        {
            VIPAccessText.text = "VIP 已激活";
            VIPAccessText.fontSize = 40;
        }
    }

    /// <summary>
    /// Checks keys NormalCar2 through NormalCar17 and ignores 0 and 1. It returns true only when
    /// all 16 of those keys equal 1.
    /// </summary>
    bool allNormalCarsUnlocked()
    {
        int unlockedCount = 0;
        for (int i = 0; i < 18; i++)
        {
            if (PlayerPrefs.GetInt("NormalCar" + i.ToString()) == 1 && i != 0 && i != 1)
            {
                unlockedCount++;
            }

        }

        if (unlockedCount == 16)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Update()
    {
        // Esc to quit game
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // When Escape is released, this calls the static exit method of a Java bridge class
            // with the current Unity activity. It needs the Android player.
            new AndroidJavaClass("org.roid.sharp.ILBridge").CallStatic("exit", new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity"));
        }
    }
}
