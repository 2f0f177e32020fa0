/*
 * Waits for the MAX SDK to initialize, then decides whether the user still has to go through the
 * GDPR consent flow. Applicability and the consent outcome are stored in PlayerPrefs keys, and the
 * result is broadcast through the static OnGDPRVerified event. The UI button handlers move between
 * consent, manage-data, settings and alert windows. Each handler hides the window held in
 * currentActiveWindow before it shows the next one. The prefs "toggleanalytics" and "toggleads"
 * use 0 for on. If either one is off, an alert window opens and status false is broadcast.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GDPRConsentManager : Singleton<GDPRConsentManager>
{
    public GameObject consentWindow;
    public GameObject consentManageDataWindow;
    public GameObject consentSettingWindow;
    public GameObject consentAlertWindow;
    public GameObject fixConsentAlertWindow;

    public Button consentSettingBackButton;
    public Button consentSettingCloseButton;

    private bool hasConsentTaken = false;
    private bool isGDPRApplicable = false;
    private bool isPersonalizedContentallowed = false;

    /// <summary>
    /// Tracks the single window that is visible, so every handler can hide it before it activates
    /// another.
    /// </summary>
    private GameObject currentActiveWindow = null;

    // Delegate to listen GDPR Status
    public static event Action<bool> OnGDPRVerified;


    private void Start()
    {
        // The handler runs only when MAX reports initialization, because the decision depends on
        // the SDK's ConsentDialogState.
        MaxSdkCallbacks.OnSdkInitializedEvent += delegate (MaxSdkBase.SdkConfiguration sdkConfiguration) {
            // A stored isGDPRVerified key from an earlier run, or an Unknown dialog state, skips
            // the whole flow and reports true without writing any prefs.
            if(PlayerPrefs.HasKey("isGDPRVerified") || sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Unknown)
            {
                // No need to trigger GDPR alert events
                OnGDPRVerified?.Invoke(true);
            }
            else
            {
                VerifyGDPRConsent(sdkConfiguration);
            }
        };
    }

    // To DisablefixConsentAlertWindow
    public void DisablefixConsentAlertWindow()
    {
        fixConsentAlertWindow.SetActive(false);
    }
    // To EnablefixConsentAlertWindow
    public void EnablefixConsentAlertWindow()
    {
        // A missing key reads as 0, which counts as on; for example, toggleads stored as 1 makes
        // toggleAds false and opens the alert.
        bool toggleAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0;
        bool toggleAds = PlayerPrefs.GetInt("toggleads", 0) == 0;

        if (!toggleAnalytics || !toggleAds)
        {
            fixConsentAlertWindow.SetActive(true);
            currentActiveWindow = fixConsentAlertWindow;

            // Trigger OnGDPRVerified
            OnGDPRStatusChange(false);
        }
    }

    // To Verify GDPR Events
    private void VerifyGDPRConsent(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        if (sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Applies)
        {
            isGDPRApplicable = true;
        }
        else
        {
            // Every other consent dialog state is treated as not applicable
            isGDPRApplicable = false;
        }
        // Saved so that PrivacyButtonControl and ResetConsent can read applicability later without
        // the SDK configuration.
        PlayerPrefs.SetInt("isGDPRApplicable", isGDPRApplicable ? 1 : 0);

        if (!PlayerPrefs.HasKey("isGDPRVerified"))
        {
            CheckForGDPR();
        }
    }

    // To Check GDPR Status
    public void CheckForGDPR()
    {
        // Outside GDPR, consent is implied: the flags and prefs are set to allowed, and true is
        // broadcast without showing any window.
        if (!isGDPRApplicable)
        {
            hasConsentTaken = true;

            #region IMPORTANT
            isPersonalizedContentallowed = true;
            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);

            PlayerPrefs.SetInt("hasConsentTaken", 1);
            #endregion

            OnGDPRStatusChange(true);
        }
        else
        {
            // Read from PlayerPrefs because the field starts false every session; ResetConsent
            // deletes this key to bring the consent window back.
            hasConsentTaken = PlayerPrefs.GetInt("hasConsentTaken", 0) != 0;

            if (!hasConsentTaken)
            {
                OpenConsentWindow();
            }
            else
            {
                bool toggleAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0;
                bool toggleAds = PlayerPrefs.GetInt("toggleads", 0) == 0;

                // When consent was given but a toggle is off, the fix alert opens and false is
                // broadcast; when both toggles are on, this branch broadcasts nothing.
                if (!toggleAnalytics || !toggleAds)
                {
                    fixConsentAlertWindow.SetActive(true);
                    currentActiveWindow = fixConsentAlertWindow;

                    // Trigger OnGDPRVerified
                    OnGDPRStatusChange(false);
                }
            }
        }
    }

    // To Open ConsentWindow
    public void OpenConsentWindow()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentWindow.SetActive(true);
        currentActiveWindow = consentWindow;
    }

    // To Give Consent Button Pressed
    public void OnGiveConsentButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        // Giving consent writes no toggle prefs, so both toggles stay at their default of on.
        PlayerPrefs.SetInt("hasConsentTaken", 1);

        OnGDPRStatusChange(true);
    }

    // To ManageDataSettings Button Pressed
    public void OnManageDataSettingsButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }

    // To OpenConsentSettings
    public void OpenConsentSettingsButtonPressed(bool openFromInfo)
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;

        // Toggle
        consentSettingCloseButton.gameObject.SetActive(openFromInfo);
        consentSettingBackButton.gameObject.SetActive(!openFromInfo);
    }

    // To OnConsentSettingAcceptButtonPressed
    public void OnConsentSettingAcceptButtonPressed()
    {
        // The toggles are read before any window is hidden; the outcome decides between the
        // consent alert window and a true broadcast.
        bool toggleAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0;
        bool toggleAds = PlayerPrefs.GetInt("toggleads", 0) == 0;

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        if (!toggleAnalytics || !toggleAds)
        {
            consentAlertWindow.SetActive(true);
            currentActiveWindow = consentAlertWindow;

            // Trigger OnGDPRVerified
            OnGDPRStatusChange(false);
        }
        else
        {
            OnGDPRStatusChange(true);
        }

        // Stored in both branches, so a later CheckForGDPR goes to the toggle check instead of
        // reopening the consent window.
        PlayerPrefs.SetInt("hasConsentTaken", 1);
    }

    #region Fix Consent Alert Window
    // To OnfixConsentAlertWindow
    public void FixConsentStatusButtonPressed(bool openFromInfo = false)
    {
        // The Back and Close buttons keep whatever visibility they last had, because this handler
        // does not set them.
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;
    }

    // To OnConsentFixSettingsDeclined
    public void OnConsentFixSettingsDeclined()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        // Declining the fix sends the user back to the fix alert window.
        fixConsentAlertWindow.SetActive(true);
        currentActiveWindow = fixConsentAlertWindow;
    }
    #endregion

    // To OnConsentSettingsBackButtonPressed
    public void OnConsentSettingsBackButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }

    // To OnConsentSettingCloseButtonPressed
    public void OnConsentSettingCloseButtonPressed()
    {
        // Restores the Back-visible default for the next opening; currentActiveWindow still refers
        // to the now hidden settings window.
        consentSettingCloseButton.gameObject.SetActive(false);
        consentSettingBackButton.gameObject.SetActive(true);
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
    }

    // To OnGDPRStatusChange
    public void OnGDPRStatusChange(bool status)
    {
        // False deletes both keys, so the next launch runs VerifyGDPRConsent again; true writes
        // both as 1, which makes Start skip the flow later.
        if (!status)
        {
            PlayerPrefs.DeleteKey("isPersonalizedContentallowed");
            PlayerPrefs.DeleteKey("isGDPRVerified");
        }
        else
        {
            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
            PlayerPrefs.SetInt("isGDPRVerified", 1);
        }

        // Notify verification results
        OnGDPRVerified?.Invoke(status);
    }


    // For Testing
    public void ResetConsent()
    {
        // Clears consent state, restores applicability from the saved pref, and reruns
        // CheckForGDPR, which opens the consent window again when GDPR applies.
        PlayerPrefs.DeleteKey("isGDPRVerified");
        PlayerPrefs.DeleteKey("hasConsentTaken");
        Singleton<AdController>.Instance.RemoveBannerAd();
        isGDPRApplicable = PlayerPrefs.GetInt("isGDPRApplicable", 0) == 1;
        CheckForGDPR();
    }
}
