/*
 * Shows one of three splash images chosen by screen aspect ratio, then loads scene 1. The load is
 * scheduled from OnEnable and again when the ad SDK reports that it is initialized. LoadGame
 * cancels every pending Invoke, so whichever scheduled call fires first performs the single load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.iOS;

public class StartSceneControl : MonoBehaviour
{
    private bool isTabletDevice;
    [SerializeField]
    Image splash_iPhoneX;
    [SerializeField]
    Image splash_iPhone;
    [SerializeField]
    Image splash_iPad;
  
    void Awake()
    {
        SetSplash();
    }
    void SetSplash()
    {
        // Height over width: 2048x1536 gives 1.33 (tablet), 1920x1080 gives 1.78 (phone), and
        // 2436x1125 gives 2.17 (tall phone).
        var aspectRatio = (float)Screen.height / Screen.width;
        isTabletDevice = aspectRatio < 1.5f;
        splash_iPad.gameObject.SetActive(isTabletDevice);
        splash_iPhoneX.gameObject.SetActive(aspectRatio > 2f);
        splash_iPhone.gameObject.SetActive(!isTabletDevice && aspectRatio <= 2f);
    }

    void Start()
    {
        // The static event is unsubscribed in OnDestroy so it cannot call into a destroyed object.
        MaxSdkCallbacks.OnSdkInitializedEvent += OnMaxSDKInitialized;
    }

    void OnMaxSDKInitialized(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        Invoke("LoadGame", 3f);
    }

    /// <summary>
    /// Awake has already run SetSplash. The 4 s or 1 s fallback still loads the game if the SDK
    /// callback never arrives.
    /// </summary>
    private void OnEnable()
    {
        if (isInternetAvailable())
        {
            Invoke("LoadGame", 4f);
        }
        else
        {
            Invoke("LoadGame", 1f);
        }
    }
    private void LoadGame()
    {
        CancelInvoke();
        SceneManager.LoadScene(1);
    }
    void OnDestroy()
    {
        MaxSdkCallbacks.OnSdkInitializedEvent -= OnMaxSDKInitialized;
    }
    /// <summary>
    /// Reports only the reachability type Unity gives, not whether a request would actually
    /// succeed.
    /// </summary>
    public bool isInternetAvailable()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
