/*
 * Makes the attached button open the consent settings window with its Close button shown. The
 * button is fully opaque and clickable only when the saved isGDPRApplicable pref is 1; otherwise
 * it is half-faded and disabled. The same check runs again on every OnGDPRVerified broadcast while
 * the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PrivacyButtonControl : MonoBehaviour
{
    [SerializeField]
    private Button btnManageGDPRConsent;

    private void OnEnable()
    {
        // GetComponent replaces the serialized reference, so the Button must be on this same
        // object.
        btnManageGDPRConsent = GetComponent<Button>();
        btnManageGDPRConsent.onClick.AddListener(() =>
        {
            GDPRConsentManager.Instance.OpenConsentSettingsButtonPressed(true);
        });

        if (PlayerPrefs.GetInt("isGDPRApplicable", 0) == 1)
        {
            // DOFade with a duration of 0 sets the Image alpha at once.
            GetComponent<Image>().DOFade(1f, 0);
            btnManageGDPRConsent.interactable = true;
        }
        else
        {
            GetComponent<Image>().DOFade(0.5f, 0);
            btnManageGDPRConsent.interactable = false;
        }

        GDPRConsentManager.OnGDPRVerified += OnGDPRVerifiedEvent;
    }

    private void OnDisable()
    {
        // RemoveAllListeners also drops any other listeners added to this button.
        btnManageGDPRConsent.onClick.RemoveAllListeners();
        GDPRConsentManager.OnGDPRVerified -= OnGDPRVerifiedEvent;
    }

    private void OnGDPRVerifiedEvent(bool status)
    {
        if (PlayerPrefs.GetInt("isGDPRApplicable", 0) == 1)
        {
            GetComponent<Image>().DOFade(1f, 0);
            btnManageGDPRConsent.interactable = true;
        }
        else
        {
            GetComponent<Image>().DOFade(0.5f, 0);
            btnManageGDPRConsent.interactable = false;
        }
    }
}
