/*
 * Drives an expandable settings menu whose audio and vibration toggles are stored in PlayerPrefs,
 * where 0 (also the value when the key is missing) means on. ButtonDisplayActivity reads both keys
 * and shows each button at full or half alpha. The toggle handlers flip a key and then call it
 * again to redraw. OnSettingsButtonPressed opens or closes the menu with staggered tweens and
 * ignores presses until the last tween completes. DisableSettingButton fades everything out and
 * deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so a later instance replaces an earlier one.
	/// </summary>
	public static SettingsPanelControl Instance;
	public Image settingsButton, SettingsBG, AudioButton, VibrationButton, RestorePurchaseButton, GDPRButton;
	/// <summary>
	/// False while the menu is closed; flipped after each accepted press.
	/// </summary>
	public bool CloseOrOpen;
	/// <summary>
	/// Blocks new open or close presses until the final button tween's OnComplete clears it.
	/// </summary>
	bool animmationRunning;
	public bool AudioOn,VibrationOn;
	void Awake()
	{
		Instance = this;
		ButtonDisplayActivity();
	}
	/// <summary>
	/// Tweens with zero duration set the alpha at once: 1 for on, 0.5 for off.
	/// </summary>
	public void ButtonDisplayActivity()
	{
		if (AudioManager.Instance)
		{
			AudioManager.Instance.BGMusicActivity();
		}
		if (PlayerPrefs.GetInt("Audio")==0)
		{
			AudioButton.DOFade(1f, 0f);
			AudioOn = true;
		}
		else
		{
			AudioButton.DOFade(.5f, 0f);
			AudioOn = false;
		}
		if (PlayerPrefs.GetInt("Vibration") == 0)
		{
			VibrationButton.DOFade(1f, 0f);
			VibrationOn = true;
		}
		else
		{
			VibrationButton.DOFade(.5f, 0f);
			VibrationOn = false;
		}
	}
	/// <summary>
	/// Flips the stored flag; the following ButtonDisplayActivity call re-reads it and sets AudioOn
	/// and the alpha again.
	/// </summary>
	public void OnAudioButtonPressed()
	{
		AudioManager.Instance.playSFX("Button", .5f);
		if (PlayerPrefs.GetInt("Audio") == 0)
		{
			PlayerPrefs.SetInt("Audio",1);
			AudioOn = false;
		}
		else
		{
			PlayerPrefs.SetInt("Audio", 0);
			AudioOn = true;
		}
		ButtonDisplayActivity();
	}
	public void OnVibrationButtonPressed()
	{
		AudioManager.Instance.playSFX("Button", .5f);
		if (PlayerPrefs.GetInt("Vibration") == 0)
		{
			PlayerPrefs.SetInt("Vibration", 1);
			VibrationOn = false;
		}
		else
		{
			PlayerPrefs.SetInt("Vibration", 0);
			VibrationOn = true;
		}
		ButtonDisplayActivity();
	}
	public void OnGDPRButtonPressed()
	{

		AudioManager.Instance.playSFX("Button", .5f);
	}
	public void OnRestoreButtonPressed()
	{

		AudioManager.Instance.playSFX("Button", .5f);
	}
	/// <summary>
	/// Buttons pop in at delays 0, 0.1, 0.2 and 0.3 s, each for 0.2 s, so the last one ends at 0.5
	/// s, the same time as the background tween.
	/// </summary>
	public void OnSettingsButtonPressed()
	{
		if (!animmationRunning)
		{
			AudioManager.Instance.playSFX("Button", .5f);
			if (!CloseOrOpen)
			{
				animmationRunning = true;
				settingsButton.transform.DORotate(new Vector3(0, 0, -90), .5f);
				SettingsBG.transform.DOScaleX(1f, 0.5f).SetEase(Ease.OutBack);
				float delay = 0;
				AudioButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(delay);
				delay += .1f;
				VibrationButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(delay);
				delay += .1f;
				RestorePurchaseButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(delay);
				delay += .1f;
				GDPRButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() => { animmationRunning = false; });
			}
			else
			{
				// Closing runs the same stagger in reverse order, ending on the audio button,
				// whose completion releases the lock.
				animmationRunning = true;
				settingsButton.transform.DORotate(new Vector3(0, 0, 0), .5f);
				SettingsBG.transform.DOScaleX(0f, 0.5f).SetEase(Ease.InBack);
				float delay = 0;
				GDPRButton.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).SetDelay(delay);
				delay += .1f;
				RestorePurchaseButton.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).SetDelay(delay);
				delay += .1f;
				VibrationButton.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).SetDelay(delay);
				delay += .1f;
				AudioButton.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(() => { animmationRunning = false; });
			}
			CloseOrOpen = !CloseOrOpen;
		}
	}
	/// <summary>
	/// The fades take 0.25 s and deactivation is scheduled at 0.5 s. Invoke finds DisableSettings
	/// by its string name, so renaming that method stops the deactivation without any error.
	/// </summary>
	public void DisableSettingButton()
	{
		settingsButton.DOFade(0f, .25f);
		SettingsBG.DOFade(0f, .25f);
		AudioButton.DOFade(0f, .25f);
		VibrationButton.DOFade(0f, .25f);
		RestorePurchaseButton.DOFade(0f, .25f);
		GDPRButton.DOFade(0f, .25f);
		Invoke("DisableSettings", .5f);
    }
	void DisableSettings()
	{
		this.gameObject.SetActive(false);
	}
}
