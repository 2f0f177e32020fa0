/*
 * A persistent singleton that starts analytics and attribution SDKs, either at once or after a
 * consent decision. With isGDPRActivated false, Awake initializes GameAnalytics and Start connects
 * Tenjin. Otherwise nothing starts until GDPRConsentManager raises OnGDPRVerified, and its status
 * decides whether Facebook, Crashlytics, GameAnalytics and Tenjin opt in or out. GAInitialzed
 * gates the level progression and design events so they are sent only while GameAnalytics is
 * active, and Tenjin connects again each time the app resumes.
 */
using Fabric.Crashlytics;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;

public class SDKManager : MonoBehaviour
{

    public static SDKManager Instance;
    public bool isGDPRActivated;
    /// <summary>
    /// True only after this class calls GameAnalytics.Initialize; refused consent sets it back to
    /// false.
    /// </summary>
    bool GAInitialzed = false;

    void Awake()
    {
        // A duplicate returns before DontDestroyOnLoad and before any SDK starts.
        if (Instance == null) Instance = this;
        else if (Instance != this) { Destroy(gameObject); return; }

        DontDestroyOnLoad(gameObject);

        if (!isGDPRActivated)
        {
            GameAnalytics.Initialize();
            GAInitialzed = true;
        }
    }

   

    #region FACEBOOK SDK

    /// <summary>
    /// Called by name through Invoke from InitSDK, 0.1 s after consent is given.
    /// </summary>
    private void InitializeFBSDK()
    {


        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }


    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }

    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    #endregion





    private void OnEnable()
    {
        // Subscribes in OnEnable and unsubscribes in OnDisable, so the static event does not call
        // a disabled or destroyed manager.
        GDPRConsentManager.OnGDPRVerified += OnGDPRVerifiedEvent;



    }

    private void OnDisable()
    {
        GDPRConsentManager.OnGDPRVerified -= OnGDPRVerifiedEvent;


    }

    private void OnGDPRVerifiedEvent(bool status)
    {

        InitSDK(status);
    }

    private void InitSDK(bool consentStatus)
    {


        var instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
        // Consent starts Facebook, Crashlytics and GameAnalytics and opts Tenjin in.
        if (consentStatus)
        {
            //Init FB SDK
            Invoke("InitializeFBSDK", 0.1f);
            //Init Crashlytics
            Fabric.Runtime.Fabric.Initialize();

            instance.OptIn();
            //init GA
            GameAnalytics.Initialize();
            GAInitialzed = true;
        }
        else
        {
            instance.OptOut();
            // Refusal ends the current GameAnalytics session and stops the level events from being
            // sent.
            GameAnalytics.EndSession();
            GAInitialzed = false;
        }

        // Runs in both branches, after the opt-in or opt-out has been set.
        instance.Connect(); 
    }

    private void Start()
    {
        if (!isGDPRActivated)
        {
            BaseTenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            instance.Connect();
        }

    }

    public void levelStartEvent(int levelNumber)
    {
        if (GAInitialzed)
        {
            // For example, level 3 sends Start under "Level" with "3".
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level", levelNumber.ToString());
        }
    }

    public void levelCompleteEvent(int levelNumber)
    {
        if (GAInitialzed)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", levelNumber.ToString());
        }
    }

    public void levelFailedEvent(int levelNumber)
    {
        if (GAInitialzed)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", levelNumber.ToString());
        }
    }

    public void levelSkipEvent(int levelNumber)
    {
       
        if (GAInitialzed)
        {
            // Sent as a design event named, for example, "Level 5 Skipped".
            GameAnalytics.NewDesignEvent("Level " + levelNumber.ToString() +" Skipped");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
       
        // A false pauseStatus means the app is returning to the foreground, so Tenjin connects
        // again.
        if (!pauseStatus) // Switching to the Game
        {
            //the instance should already be created but lets make it safe.
            BaseTenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

            // Now that we have an instance we call the connect method.
            instance.Connect();
        }
    }


}
