/*
 * Shows the VIP purchase panel. On enable it scales from the 1.25 set by ResetPanel on disable
 * down to 1.1, fits the layout once for long devices, and overwrites child texts by index. Start
 * sets the car images bobbing in endless yoyo loops. The buttons play a sound and grant VIP only
 * while the VIP key is 0, or open a URL only when the network is reachable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VIPPanelControl : MonoBehaviour
{
    public static VIPPanelControl Instance;//单例
    public GameObject VIPCarPanel;
    public GameObject PerkPanel;
    public RectTransform SubTerm;
    public RectTransform TermsAndUse;
    public RectTransform[] VIPCars = new RectTransform[3];
    bool animationSet = false;
    bool longDeviceSet;
    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        transform.DOScale(1.1f, .25f);

        // longDeviceSet makes the 50-unit shifts and rescales happen only once, so reopening the
        // panel does not push it further down.
        if (DeviceSupport.Instance.longDevice && !longDeviceSet)
        {
            longDeviceSet = true;

            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 50);
            VIPCarPanel.transform.localScale = .75f * Vector3.one;
            PerkPanel.transform.localScale = .88f * Vector3.one;
            SubTerm.anchoredPosition = new Vector2(SubTerm.anchoredPosition.x, SubTerm.anchoredPosition.y - 50);
            TermsAndUse.anchoredPosition = new Vector2(TermsAndUse.anchoredPosition.x, TermsAndUse.anchoredPosition.y - 50);


        }
        /*VIP头像面板中的文本*/
        Text[] texts = gameObject.GetComponentsInChildren<Text>(true);
        // Text indexes depend on child order: at least 12 Text children are needed, and index 3 is
        // left untouched.
        texts[1].text = "开通VIP";
        texts[2].text = "3辆超级跑车";

        texts[4].text = "现金奖励";
        texts[5].text = "￥250";

        texts[6].text = "每日奖励";
        texts[7].text = "";
        texts[8].text = "";
        texts[9].text = "";
        texts[10].text = "免费开通";
        texts[11].text = "";
    }

    void Start()
    {
        if (!animationSet)
        {
            animationSet = true;
            float del = 0;
            for (int i = 0; i < VIPCars.Length; i++)
            {
                // Each car moves 4.5 left and 5 up over 1.5 s and back, repeating forever.
                VIPCars[i].DOAnchorPos(VIPCars[i].anchoredPosition + new Vector2(-4.5f, 5f), 1.5f).SetDelay(0).SetLoops(-1, LoopType.Yoyo);
                del += .2f;
            }
        }
    }
    void OnDisable()
    {
        ResetPanel();
    }

    public void ResetPanel()
    {
        transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
    }
    //点击关闭按钮
    public void OnCloseButtonPressed()
    {
        AudioManager.Instance.playSFX("Button", .5f);
        gameObject.SetActive(false);
    }
    //点击VIP按钮
    public void OnVIPAccessButtonPressed()
    {
        Debug.Log("购买VIP");
        // Once VIP is set, pressing the button does nothing, not even the sound.
        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            AudioManager.Instance.playSFX("Button", .5f);
            GameManager.Instance.GiveVIPAccess();
        }
    }

    //调用WebView打开链接
    public void OpenUrl(string url)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
            WebViewHandler.Instance.openURL(url);
    }
}
