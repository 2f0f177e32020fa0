/*
 * Binds a button to a PlayerPrefs int in which 0 means on and 1 means off, and swaps the sprite to
 * match. On enable it reads the pref and writes it back. Each click flips the state, saves it, and
 * calls OnGDPRStatusChange(false), which clears verification and broadcasts false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Sprite imgToggleOn;
    public Sprite imgToggleOff;
    public Button btnToggle;
    public string prefName;
    public bool isToggleOn = true;

    private void OnEnable()
    {
        // A missing key reads as 0, so a toggle starts on.
        isToggleOn = PlayerPrefs.GetInt(prefName, 0) == 0;
        // This runs before the null check below, so btnToggle must already be assigned when the
        // object is enabled.
        InitChangeToggleState();

        if (btnToggle != null)
        {
            btnToggle.onClick.AddListener(() => {
                isToggleOn = !isToggleOn;
                ChangeToggleState();
            });
        }
    }

    private void OnDisable()
    {
        if (btnToggle != null)
        {
            // Clearing listeners on disable stops repeated OnEnable calls from stacking click
            // handlers.
            btnToggle.onClick.RemoveAllListeners();
        }
    }

    // To ChangeToggleState
    private void ChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }

        GDPRConsentManager.Instance.OnGDPRStatusChange(false);
    }

    // To InitChangeToggleState
    private void InitChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }
    }
}
