/*
 * Controls a rewarded-video button that pulses only when an ad is available and the stored Cash is
 * below 1000. Availability is read from AdController on enable and again every frame in Update,
 * which also sets the overlay fade and starts or kills the looping tween tagged RVBAnimation. The
 * pointer handlers pause the tween and shrink the button while it is held. A press adds 100 to the
 * Cash preference and passes the same amount to GarageControl. Enabling, disabling and
 * DisableTheButton follow the same scale-in, scale-out and reset cycle as the random unlock
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;
using DG.Tweening;

public class RewardedVideoButtonControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float InitialScale;
    public bool hasCash;
    public bool hasRewardedVideo;
    public bool animationSet;
    public Image OverlayImage;
    public bool stopClickActivity;

    bool disabling;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (hasRewardedVideo && !stopClickActivity)
        {
            DOTween.Pause("RVBAnimation");
            transform.localScale = InitialScale * Vector3.one;
            // Shows the pressed size at 95% of InitialScale.
            transform.localScale = 0.95f * InitialScale * Vector3.one;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (hasRewardedVideo && !stopClickActivity)
        {
            DOTween.Play("RVBAnimation");
            transform.localScale = InitialScale * Vector3.one;
        }
    }

    public GarageControl Garage;
    public void OnButtonPressed()
    {
        Debug.Log("送100现金");
        // Adds 100 directly to the stored Cash and also passes 100 to GiveDollar; this method
        // makes no ad-availability check.
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 100);
        Garage.GiveDollar(100);

    }

    private void OnEnable()
    {

        // Read on enable so the pointer handlers have a value before the first Update runs.
        hasRewardedVideo = Singleton<AdController>.Instance.isRewardedAvailable();


        transform.DOScale(InitialScale, 0.5f).SetEase(Ease.OutBack);
       
        disabling = false;
    }

    public void DisableTheButton(){
        if (!disabling) {
            // Blocks repeat calls until OnEnable clears the flag.
            disabling = true;
            DOTween.Kill("RVBAnimation", false);
            transform.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete (() => {
            gameObject.SetActive(false);
        });
        }
    }

    private void OnDisable()
    {
        DOTween.Kill("RVBAnimation", false);
        animationSet = false;
        // Zero scale lets OnEnable grow the button from nothing.
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        int storedCash = PlayerPrefs.GetInt("Cash");

        if (storedCash >= 1000) {
            hasCash = true;
        }
        else {
            hasCash = false;
        }

        hasRewardedVideo = Singleton<AdController>.Instance.isRewardedAvailable();

        if (stopClickActivity) {
            OverlayImage.DOFade(0.5f, 0f);
        }
        else if (hasCash) {
            OverlayImage.DOFade(0f, 0f);
        }
        
        // The fade steps run in order each frame, so a later one wins. An available video clears
        // the dim even when cash is low, and with no video and no block the overlay ends up
        // dimmed.
        if (hasRewardedVideo && !stopClickActivity) {
            OverlayImage.DOFade(0f, 0f);
            // The pulse runs only while cash is below 1000, using the same 1.5 s wait and 1.05×
            // yoyo loop as the unlock button.
            if (hasCash == false && animationSet == false) {
                animationSet = true;

                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(transform.DOScale(1.05f * InitialScale, 0.25f).SetEase(Ease.OutBack));
                mySequence.Append(transform.DOScale(InitialScale, 0.25f));
                mySequence.PrependInterval(1.5f);
                mySequence.SetLoops(-1, LoopType.Yoyo).SetId("RVBAnimation");
            }
        }
        else if (!stopClickActivity) {
            if (animationSet == true) {
                // With no video available, kills the pulse and restores the base scale.
                animationSet = false;
                DOTween.Kill("RVBAnimation", false);
                transform.localScale = InitialScale * Vector3.one;
            }
            OverlayImage.DOFade(0.5f, 0f);
        }
    }

}
