/*
 * Keeps a single DeviceSupport alive across scenes and holds small device and session helpers.
 * These are a tall-screen check, a saved timestamp, a rate-prompt flag kept in PlayerPrefs, and an
 * in-place shuffle of the canvas's inspiration texts.
 */
using UnityEngine;

public class DeviceSupport : MonoBehaviour
{
    public static DeviceSupport Instance;
    public GameCanvasControl GCC;
    public bool longDevice;
    [Tooltip("Games played in this session")]
    public int GamesPlayed;

    // Kept in the save, so the prompt waits for the next session.
    public bool showRateOnNextSession
    {
        get { return PlayerPrefs.GetInt("showRateOnNextSession") == 1; }
        set { PlayerPrefs.SetInt("showRateOnNextSession", value ? 1 : 0); }
    }

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
        DontDestroyOnLoad(gameObject);
    }

    public void setUpDeviceSupport()
    {
        // For example, 2400 by 1080 gives about 2.22, which counts as long; 1920 by 1080 gives
        // 1.78, which does not.
        longDevice = (float)Screen.height / Screen.width > 2f;
    }

    public void SaveCurrentTime()
    {
        // The round-trip "o" format keeps the full date, time and offset, so the string can be
        // parsed back exactly.
        PlayerPrefs.SetString("SavedTime", System.DateTime.Now.ToString("o"));
    }

    public void ReshuffleInspireText()
    {
        string[] texts = GCC.InspirationTexts;
        for (int t = 0; t < texts.Length; t++)
        {
            string tmp = texts[t];
            // Fisher-Yates: r runs from t to the end, so every order is equally likely, and the
            // canvas's own array is reordered.
            int r = Random.Range(t, texts.Length);
            texts[t] = texts[r];
            texts[r] = tmp;
        }
    }
}
