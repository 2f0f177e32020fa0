/*
 * Runs the in-game canvas and turns touch input into the car's run. Awake picks the city from the
 * saved level, and ActivateGameCanvas shows that city's panel. The first permitted touch hides the
 * home and settings UI, starts the progress bar and timer, and runs the car. After that, touches
 * only set TouchDetected while held. Panels pop in and out with DOTween scale tweens, and
 * CarDieOrFinishActivity stops input and opens the game-over panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class GameCanvasControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static GameCanvasControl Instance;
    public enum CityName
    {
        NewYork, Sydney, London, Paris, Egypt, Italy, Moscow, India, SanFrancisco, Brazil
    }
    public CityName City;
    public int cityInfoIndex;
    public int LevelsPerCity = 5;
    public string[] CityNames = new string[10];
    [Tooltip("Monument names by city; the last one is New York's second monument")]
    public string[] lastLocation = new string[11];
    public string[] InspirationTexts;
    public int[] inspireEmoji = new int[5];
    public Sprite[] PickUpManSprite = new Sprite[5];

    public TargetWalker Car;
    public bool permitTouching;
    public Image OverlayImage;
    public GameOverPanelControl GOPC;
    public int CashCollectedInThisRun;

    public RectTransform PickUpPanel;
    public Image PickUpManImage;
    public RectTransform CityPanel;
    public Text CityText;
    bool runStarted;

    void Awake()
    {
        Instance = this;
        // Max with 1 treats a missing or zero level as level 1.
        int level = Mathf.Max(1, PlayerPrefs.GetInt("CurrentLevel"));
        // With 5 levels per city and 10 names, level 12 gives 11 / 5 = 2, which is London; level
        // 51 gives 10 % 10 = 0, which wraps back to NewYork.
        cityInfoIndex = (level - 1) / LevelsPerCity % CityNames.Length;
        City = (CityName)cityInfoIndex;
    }

    void Start()
    {
        ProgresBarControl.Instance.Car = Car;
        GOPC.Car = Car;
    }

    public void ActivateGameCanvas()
    {
        permitTouching = true;
        HomePanelControl.Instance.EnableHomePanel();
        CityText.text = CityNames[cityInfoIndex];
        CityPanel.gameObject.SetActive(true);
        CityPanel.DOScale(1, 0.25f).SetEase(Ease.OutBack);
    }

    // The first touch starts the run; the car speeds up while the screen is held.
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!permitTouching)
        {
            return;
        }
        // runStarted is never reset here, so later touches skip the start-up steps.
        if (!runStarted)
        {
            runStarted = true;
            HomePanelControl.Instance.DiableHomePanel();
            SettingsPanelControl.Instance.DisableSettingButton();
            ProgresBarControl.Instance.StartProgressBarActivity();
            TimerManager.Instance.recordTime();
            Car.Run();
        }
        Car.TouchDetected = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Car.TouchDetected = false;
    }

    public void updateCashAmount(int cash)
    {
        CashCollectedInThisRun += cash;
        // The stored total is updated on every pickup, so the cash is kept even if the run ends
        // early.
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + cash);
    }

    // Pops up the passenger to pick up next, then hides it again.
    public void showPickUpPanel(float delay)
    {
        // With no passenger left to pick up, no panel is shown.
        if (Car.currentManIndex >= Car.MenToPickUpList.Count)
        {
            return;
        }
        AudioManager.Instance.playSFX("PickUpPanel", 0.5f);
        PickUpManImage.sprite = PickUpManSprite[Car.currentManIndex];
        PickUpPanel.gameObject.SetActive(true);
        PickUpPanel.DOScale(1, 0.25f).SetDelay(delay).SetEase(Ease.OutBack);
        // The hide tween is queued at once with delay + 2, so the panel sits at full size for
        // about 1.75 s after its 0.25 s pop-in.
        HidePickUpPanel(delay + 2f);
    }

    public void HidePickUpPanel(float delay)
    {
        // The panel is deactivated only after the shrink finishes, so the animation stays visible.
        PickUpPanel.DOScale(0, 0.25f).SetDelay(delay).SetEase(Ease.InBack).OnComplete(() =>
        {
            PickUpPanel.gameObject.SetActive(false);
        });
    }

    public void HideCityPanel()
    {
        CityPanel.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
        {
            CityPanel.gameObject.SetActive(false);
        });
    }

    public void CarDieOrFinishActivity()
    {
        // Clearing permitTouching stops OnPointerDown from setting TouchDetected again after the
        // run ends.
        permitTouching = false;
        Car.TouchDetected = false;
        if (Car.LevelComplete)
        {
            ProgresBarControl.Instance.FadeProgressPanel();
        }
        GOPC.gameObject.SetActive(true);
    }
}
