/*
 * Shows the VIP gift panel with a pop-in, swaps known English labels for Chinese, and pays a
 * one-time 250 cash reward on collect. Collecting spawns a money particle and a floating "+250"
 * text, then shrinks and fades the panel and deactivates it after 1.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VIPGiftPanelControl : MonoBehaviour
{
    public GameObject Panel;//礼包界面
    public Button CollectButton;//收入按钮
    public ParticleSystem MoneyParticle;
    public TextMeshPro MoneyText;
    //面板显现
    void OnEnable()
    {
        Panel.transform.DOScale(.909f, .25f).SetEase(Ease.OutBack);
        //相应的文本替换成中文，每次获取子物体的Text组件再赋值
        Text[] texts = GetComponentsInChildren<Text>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log(" VIPGiftPanelControl text -------------" + texts[i].text);
            // Only labels whose exact text matches are changed, so labels already replaced on an
            // earlier enable are left as they are. Any "$" is swapped for "￥".
            if (texts[i].text == "COLLECT")
            {
                texts[i].text = "收入";
            }
            else if (texts[i].text == "VIP BONUS")
            {
                texts[i].text = "VIP奖金";
            }
            else if (texts[i].text.Contains("$"))
            {
                texts[i].text = texts[i].text.Replace("$", "￥");
            }
        }


    }


    public void OnCollectButtonPressed()
    {
        AudioManager.Instance.playSFX("RewardedButton", .5f);
        if (SettingsPanelControl.Instance.VibrationOn)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
        // Disabling the button stops a second payout while the animations run; this method does
        // not turn it back on.
        CollectButton.interactable = false;
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 250);
        ParticleSystem ps = Instantiate(MoneyParticle);
        ps.transform.position = CollectButton.transform.position;
        ps.GetComponent<Renderer>().sortingOrder = 23;

        TextMeshPro newMoneyText = Instantiate(MoneyText);
        newMoneyText.transform.position = CollectButton.transform.position;
        newMoneyText.text = "+" + (250).ToString();
        newMoneyText.DOFade(1, .5f).OnComplete(() =>
            {
                newMoneyText.DOFade(0, .25f).SetDelay(1);
            });
        newMoneyText.transform.DOMoveY(newMoneyText.transform.position.y + 1.25f, .5f).SetEase(Ease.OutBack);
        Panel.transform.DOScale(0, .25f).SetEase(Ease.InBack).SetDelay(1.50f);
        // The fade's completion deactivates the panel, so OnEnable runs again the next time it is
        // shown.
        GetComponent<Image>().DOFade(0, .25f).SetDelay(1.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

    }
}
