/*
 * Plays game sound effects and sets the background music and engine sound levels from the AudioOn
 * flag in SettingsPanelControl. Awake stores this component in the static Instance, so other
 * scripts reach playSFX through it. Effects play as one-shots on the AS source, chosen by a string
 * key. PlayAfterDelay delays a sound by running a DOTween scale tween on this transform and
 * playing the sound when the tween completes. BGMusicActivity mutes the ASBG source whenever audio
 * is off, the TargetWalker reports game over or level complete, or AdController is showing a
 * rewarded video.
 */
using DG.Tweening;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    #region Public Variable
    public static AudioManager Instance;


    public CarEngineSimulator carEngineSimulator;
    public RealisticEngineSound_mobile resm;
    public TargetWalker Car;
    public AudioSource AS;
    public AudioSource ASCar;
    public AudioSource ASBG;
    public AudioClip PickUpSound;
    public AudioClip DoorOpen;
    public AudioClip DoorClose;
    public AudioClip DropOffSound;
    public AudioClip MoneySound;
    public AudioClip PickUpPanelSound;
    public AudioClip PopUpVanishText;
    public AudioClip FinishSound;
    public AudioClip BeepSound;
    public AudioClip MoneyCollectSound;
    public AudioClip RewardedButton;
    public AudioClip CarCrash;
    public AudioClip FireWork;
    public AudioClip Button;
    public AudioClip CarUnlock;
    public AudioClip CarSelection;
    #endregion

    /// <summary>
    /// Nothing plays while audio is off. A key that matches no case plays nothing. Volume defaults
    /// to 0.5 and is passed straight to PlayOneShot.
    /// </summary>
    public void playSFX(string SFXName, float volume = 0.5f)
    {
        if (SettingsPanelControl.Instance.AudioOn)
        {
            switch (SFXName)
            {
                case "PickUp":
                    AS.PlayOneShot(PickUpSound, volume);
                    break;
                case "DoorOpen":
                    AS.PlayOneShot(DoorOpen, volume);
                    break;
                case "DoorClose":
                    AS.PlayOneShot(DoorClose, volume);
                    break;
                case "DropOff":
                    AS.PlayOneShot(DropOffSound, volume);
                    break;
                case "Money":
                    AS.PlayOneShot(MoneySound, volume);
                    break;
                case "PickUpPanel":
                    AS.PlayOneShot(PickUpPanelSound, volume);
                    break;
                case "PopUpVanish":
                    AS.PlayOneShot(PopUpVanishText, volume);
                    break;
                case "Finish":
                    AS.PlayOneShot(FinishSound, volume);
                    break;
                case "Beep":
                    AS.PlayOneShot(BeepSound, volume);
                    break;
                case "MoneyCollect":
                    AS.PlayOneShot(MoneyCollectSound, volume);
                    break;
                case "RewardedButton":
                    AS.PlayOneShot(RewardedButton,volume);
                    break;
                case "CarCrash":
                    AS.PlayOneShot(CarCrash, volume);
                    break;
                case "FireWork":
                    AS.PlayOneShot(FireWork, volume);
                    break;
                case "Button":
                    AS.PlayOneShot(Button, volume);
                    break;
                case "CarUnlock":
                    AS.PlayOneShot(CarUnlock, volume);
                    break;
                case "CarSelection":
                    AS.PlayOneShot(CarSelection, volume);
                    break;

            }
        }
    }

    /// <summary>
    /// The tween to scale 1 acts as the timer: once delay seconds have passed, its completion
    /// callback plays the named sound through playSFX.
    /// </summary>
    public void PlayAfterDelay(float delay,string AudioName,float volume = 0.5f)
    {
        transform.DOScale(1, delay).OnComplete(() =>
        {
            playSFX(AudioName, volume);
        });
    }
    void Awake()
    {
        // Set in Awake, so scripts that call through Instance from their own Start already find
        // it.
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        BGMusicActivity();
    }

    public void OnCarSpeedUp()
    {
        // Unlike playSFX, this checks that the settings instance exists before it reads AudioOn.
        if (SettingsPanelControl.Instance && SettingsPanelControl.Instance.AudioOn)
        {
            carEngineSimulator.onPointerDownRaceButton();
            // The engine sound component is only enabled here; OnCarSpeedDown leaves it enabled.
            resm.enabled = true;
        }
    }
    public void OnCarSpeedDown()
    {
        if (SettingsPanelControl.Instance && SettingsPanelControl.Instance.AudioOn)
        {
            carEngineSimulator.onPointerUpRaceButton();
        }
    }
    public void BGMusicActivity()
    {
        // This is checked only when the method is called, not every frame. Music plays at 0.15
        // only when all four conditions allow it; if any one fails, the volume is 0.
        if (SettingsPanelControl.Instance.AudioOn && !Car.GameOver && !Car.LevelComplete && !AdController.Instance.showingRewardedVideo)
        {
            ASBG.volume = 0.15f;
        }
        else
        {
            ASBG.volume = 0;
        }

    }
}
