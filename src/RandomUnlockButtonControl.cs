/*
 * Drives a random-color unlock button that is usable only while the stored Cash preference is at
 * least 1000. Update reads cash every frame, dims the overlay when the button is unaffordable or
 * blocked, and starts or kills a looping pulse tween tagged RBAnimation. The pointer handlers
 * pause that tween and shrink the button while it is held, and OnButtonPressed plays feedback and
 * asks GarageControl to unlock a color. Enabling scales the button in, DisableTheButton scales it
 * out before deactivating, and OnDisable kills the tween and resets the state so the next enable
 * rebuilds it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;
using DG.Tweening;

public class RandomUnlockButtonControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float InitialScale;
    public bool hasCash;
    public bool animationSet;
    public Image OverlayImage;
    public bool stopClickActivity;
    public GarageControl Garage;

    /// <summary>
    /// Stops a second DisableTheButton call from starting another shrink while the first one is
    /// still running.
    /// </summary>
    bool disabling;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (hasCash && !stopClickActivity)
        {
            DOTween.Pause("RBAnimation");
            transform.localScale = InitialScale * Vector3.one;
            // Shows the pressed size at 95% of InitialScale; for example, InitialScale 2 gives
            // 1.9.
            transform.localScale = 0.95f * InitialScale * Vector3.one;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (hasCash && !stopClickActivity)
        {
            DOTween.Play("RBAnimation");
            transform.localScale = InitialScale * Vector3.one;
        }
    }

    public void OnButtonPressed()
    {
        if (hasCash && !stopClickActivity)
        {
            if (SettingsPanelControl.Instance.VibrationOn)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            }

            AudioManager.Instance.playSFX("Button", 0.5f);
            // hasCash, set by Update, is the only cash check made here.
            Garage.unlockRandomColor();
        }
    }

    private void OnEnable()
    {
        transform.DOScale(InitialScale, 0.5f).SetEase(Ease.OutBack);
        disabling = false;
    }

    public void DisableTheButton()
    {
        if (!disabling)
        {
            disabling = true;
            DOTween.Kill("RBAnimation", false);
            transform.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    private void OnDisable()
    {
        DOTween.Kill("RBAnimation", false);
        animationSet = false;
        // Starting from zero scale lets OnEnable's DOScale grow the button in from nothing.
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        int storedCash = PlayerPrefs.GetInt("Cash");



        // 1000 is the threshold; 999 leaves the button dimmed and inactive.
        if (storedCash >= 1000)
        {
            hasCash = true;
        }

        else
        {
            hasCash = false;
        }



        // A block dims the overlay and pauses the pulse, whatever the cash.
        if (stopClickActivity) {
            OverlayImage.DOFade(0.5f, 0f);
            DOTween.Pause("RBAnimation");
        }
        else if (hasCash)
        {
            DOTween.Play("RBAnimation");
            OverlayImage.DOFade(0f, 0f);
        }
        if (hasCash && animationSet == false)
        {
            // Builds the pulse once for each stretch of affordability: a 1.5 s wait, growth to
            // 1.05× InitialScale over 0.25 s, back over 0.25 s, looped forever in yoyo mode.
            animationSet = true;

            OverlayImage.DOFade(0f, 0f);

            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(transform.DOScale(1.05f * InitialScale, 0.25f).SetEase(Ease.OutBack));
            mySequence.Append(transform.DOScale(InitialScale, 0.25f));
            mySequence.PrependInterval(1.5f);
            mySequence.SetLoops(-1, LoopType.Yoyo).SetId("RBAnimation");
        }
        else if (animationSet == true && hasCash == false)
        {
            // Cash falling below 1000 kills the pulse, restores the base scale and dims the
            // overlay.
            animationSet = false;
            DOTween.Kill("RBAnimation", false);
            transform.localScale = InitialScale * Vector3.one;
            OverlayImage.DOFade(0.5f, 0f);
        }
        else if (hasCash == false)
        {
            OverlayImage.DOFade(0.5f, 0f);
        }
    }
}
