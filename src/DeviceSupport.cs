using UnityEngine;

public class DeviceSupport : MonoBehaviour
{
    public static DeviceSupport Instance;
    public GameCanvasControl GCC;
    public bool longDevice;
    [Tooltip("Games played in this session")]
    public int GamesPlayed;
    public bool showRateOnNextSession;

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
        longDevice = (float)Screen.height / Screen.width > 2f;
    }

    public void SaveCurrentTime()
    {
        PlayerPrefs.SetString("SavedTime", System.DateTime.Now.ToString("o"));
    }

    public void ReshuffleInspireText()
    {
        string[] texts = GCC.InspirationTexts;
        for (int t = 0; t < texts.Length; t++)
        {
            string tmp = texts[t];
            int r = Random.Range(t, texts.Length);
            texts[t] = texts[r];
            texts[r] = tmp;
        }
    }
}
