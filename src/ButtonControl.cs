/*
 * Drives one car tile in the garage: how it looks, how it reacts to a press, and what a tap does.
 * RepresentButton paints the tile from its flags, with the VIP branch checked first, then
 * unlocked, then locked. OnButtonPressed passes taps to SGC.UnlockCar with the tile's car id.
 * savedScale, captured in OnEnable, is the base for the press shrink, the selection pop and the
 * reset on disable. animationSet makes sure each looping float tween starts only once per tile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int CarId;
    public Sprite selectedBG;
    public Sprite UnSelectedBG;
    public Image Car;
    public Image CarShadow;
    public Sprite CarSprite;
    public Sprite CarShadowSprite;
    public Color  selectedColor;
    public Color UnselectedColor;
    public Color SelectionAnimationColor;
    public Image VideoAndInstaDisplay;
    public Image InstaIcon;
    public Image VideoIcon;
    public int NumberOfVideoRemained;
    public Text remainingVideoNumberText;
    public Color InstaButtonColor;
    public Color RewardedVideoButtonColor;
    public bool isInstaButton;
    public bool isVideoButton;
    public bool isUnlocked;
    public bool isSelected;
    public bool hasLight;
    /// <summary>
    /// The scale captured on enable. Every scale effect is a multiple of it; for example, a pressed
    /// tile sits at 0.95 × savedScale.
    /// </summary>
    float savedScale;
    public SubGarageControl SGC;
    /// <summary>
    /// Set once the looping float tween has started, so repeated RepresentButton calls do not stack
    /// more tweens on the same RectTransform.
    /// </summary>
    private bool animationSet;
    public void PlaySlectionAnimation()
    {
        AudioManager.Instance.playSFX("CarSelection", 0.5f);
        if (SettingsPanelControl.Instance.VibrationOn)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
        // The tile jumps to the highlight color at 105% scale, then both tween back over 0.2 s.
        // The color settles on UnselectedColor, not selectedColor.
        GetComponent<Image>().color = SelectionAnimationColor;
        transform.localScale = 1.05f * savedScale * Vector3.one;
        GetComponent<Image>().DOColor(UnselectedColor, 0.2f);
        transform.DOScale(savedScale, 0.2f);
    }
    public void PlayUnlockAnimation()
    {
        AudioManager.Instance.playSFX("CarUnlock", 0.5f);
        if (SettingsPanelControl.Instance.VibrationOn)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
        }
        Sequence mySequence =DOTween.Sequence();
        mySequence.Append(GetComponent<Image>().DOColor(SelectionAnimationColor, 0.2f));
        mySequence.Append(GetComponent<Image>().DOColor(selectedColor, 0.2f));
        // Four loops of the 0.4 s sequence flash the tile for 1.6 s. The id lets RepresentButton
        // stop the flash with DOTween.Kill once the car shows as unlocked.
        mySequence.SetLoops(4).SetId("playLockAnimationSeq");
    }
    public SelectedCarPanelControl SCPC;
    public RectTransform VIPCarSprite;
    public bool isVIPButton;
    public GameObject VIPPanel;
    private void OnEnable()
    {
        savedScale = transform.localScale.x;
    }
    private void OnDisable()
    {
        transform.localScale = savedScale * Vector3.one;
    }
    /// <summary>
    /// The checks run in order. A selected tile only gives feedback. An unlocked tile is passed to
    /// UnlockCar with false. A locked tile is routed by its type flags, and a locked tile with none
    /// of those flags does nothing.
    /// </summary>
    public void OnButtonPressed()
    {
        if (isSelected)
        {
            if (SettingsPanelControl.Instance.VibrationOn)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            }
            AudioManager.Instance.playSFX("Button", 0.5f);
        }
        else if (isUnlocked)
        {
            if (SettingsPanelControl.Instance.VibrationOn)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            }
            AudioManager.Instance.playSFX("Button", 0.5f);
            SGC.UnlockCar(CarId,false);
        }
        else if (!isUnlocked)
        {
            // These are separate ifs, not else-ifs, so each flag that is set makes its own
            // UnlockCar call. The second argument is true only for the Insta flag.
            if (isInstaButton)
            {
                SGC.UnlockCar(CarId,true);
            }
            if (isVideoButton)
            {
                SGC.UnlockCar(CarId,false);
            }
            if (isVIPButton)
            {
                if (SettingsPanelControl.Instance.VibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                }
                AudioManager.Instance.playSFX("Button", 0.5f);
                SGC.UnlockCar(CarId, false);
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // A pressed tile shrinks to 95% of savedScale, and OnPointerUp restores it.
        transform.localScale = 0.95f * savedScale * Vector3.one;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = savedScale * Vector3.one;
    }
    public void RepresentButton()
    {
        // VIP tiles never use the locked look. Their state is shown only by VIPPanel, which is
        // hidden when the VIP pref is 1.
        if (isVIPButton) 
        {
            if (PlayerPrefs.GetInt("VIP") == 1)
            {
                VIPPanel.SetActive(false);
            }
            else
            {
                VIPPanel.SetActive(true);
            }
            if (!animationSet)
            {
                animationSet = true;
                // The yoyo loop moves the car sprite 4.5 units left and 5 units up over 1.5 s and
                // back, with no end.
                VIPCarSprite.DOAnchorPos(new Vector2(VIPCarSprite.anchoredPosition.x - 4.5f, VIPCarSprite.anchoredPosition.y + 5f), 1.5f).SetLoops(-1, LoopType.Yoyo);
            }
            if(isSelected)
            {
                GetComponent<Image>().sprite = selectedBG;
                GetComponent<Image>().color = selectedColor; 
                // Passes true to mark a VIP car; the unlocked branch passes false for the same
                // call.
                SCPC.showTheSelectedCar(CarSprite, CarShadowSprite, true, CarId);
            }
            else
            {
                GetComponent<Image>().sprite = UnSelectedBG;
                GetComponent<Image>().color = UnselectedColor;
            }
        }
        else if (isUnlocked)
        {
            // Kill by id stops every tween carrying this id, so the unlock flash on any tile that
            // is still running it stops before these colors are set.
            DOTween.Kill("playLockAnimationSeq");
            if (isSelected)
            {
                GetComponent<Image>().sprite = selectedBG;
                GetComponent<Image>().color = selectedColor;
                SCPC.showTheSelectedCar(CarSprite, CarShadowSprite, false, CarId);
            }
            else
            {
                GetComponent<Image>().sprite = UnSelectedBG;
                GetComponent<Image>().color = UnselectedColor;
            }
            Car.sprite = CarSprite;
            CarShadow.sprite = CarShadowSprite;
            Car.color = Color.white;
            if (!animationSet)
            {
                animationSet = true;
                // Bobs the car 10 units up and back every 1.5 s.
                Car.rectTransform.DOAnchorPosY(Car.rectTransform.anchoredPosition.y + 10f, 1.5f).SetLoops(-1,LoopType.Yoyo);
            }
            VideoAndInstaDisplay.gameObject.SetActive(false);
        }
        else
        {
            // A locked car shows its shadow sprite tinted black, as a silhouette.
            Car.sprite = CarShadowSprite;
            Car.color = Color.black;
            CarShadow.sprite = CarShadowSprite;
            if (isInstaButton)
            {
                InstaIcon.gameObject.SetActive(true);
                // Only the display's Image component is turned off while its object stays active,
                // so child objects such as InstaIcon still show.
                VideoAndInstaDisplay.enabled= false;
                VideoIcon.gameObject.SetActive(false);
                remainingVideoNumberText.gameObject.SetActive(false);
                VideoAndInstaDisplay.gameObject.SetActive(true);
            }
            if (isVideoButton)
            {
                InstaIcon.gameObject.SetActive(false);
                VideoAndInstaDisplay.color = RewardedVideoButtonColor;
                VideoIcon.gameObject.SetActive(true);
                remainingVideoNumberText.gameObject.SetActive(true);
                // For example, with NumberOfVideoRemained at 3 the label shows "X3".
                remainingVideoNumberText.text = "X" + NumberOfVideoRemained.ToString();
                VideoAndInstaDisplay.gameObject.SetActive(true);
            }
        }
    }
}
