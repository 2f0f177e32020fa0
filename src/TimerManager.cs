/*
 * Keeps one persistent instance that adds up ad time between paired recordTime and IncreaseTime
 * calls. It shows an interstitial when the app regains focus after at least 60 seconds without it.
 */
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    public static TimerManager Instance;
    public float AdTimer;
    public float PauseTimer;

    float recordedTime;
    float currentTime;

    float TimeAtPause;
    float TimeAtFocus;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
        DontDestroyOnLoad(gameObject);
    }

    public void recordTime()
    {
        recordedTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Must follow recordTime; for example, a time recorded at 10.0 and a call at 25.5 add 15.5 to
    /// AdTimer.
    /// </summary>
    public void IncreaseTime()
    {
        currentTime = Time.realtimeSinceStartup;
        AdTimer += currentTime - recordedTime;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            TimeAtFocus = Time.realtimeSinceStartup;
            // Focus lost at 100 s and regained at 170 s gives a PauseTimer of 70, which reaches
            // the 60-second threshold.
            PauseTimer = TimeAtFocus - TimeAtPause;

            if (PauseTimer >= 60)
                Singleton<AdController>.Instance.ShowInterstitial();
        }
        else
        {
            TimeAtPause = Time.realtimeSinceStartup;
        }
    }
}
