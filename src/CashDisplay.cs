/*
 * Shows the Cash pref on a TextMeshPro label, reading it from PlayerPrefs in Awake and again every
 * frame. Above 10000 it shows thousands with one decimal, so 12345 shows as 12.3K.
 */
using UnityEngine;
using TMPro;

public class CashDisplay : MonoBehaviour
{
    public TextMeshProUGUI cashText;
    void Awake()
    {
        float cash = PlayerPrefs.GetInt("Cash");
        if(cash> 10000)
        {
            cashText.text = (cash / 1000).ToString("F1") + "K";
        }
        else
        {
            cashText.text = PlayerPrefs.GetInt("Cash").ToString();
        }
    }
    void Update()
    {
        float cash = PlayerPrefs.GetInt("Cash");
        if (cash > 10000)
        {
            cashText.text = (cash / 1000).ToString("F1") + "K";
        }
        else
        {
            cashText.text = PlayerPrefs.GetInt("Cash").ToString();
        }
    }
}
