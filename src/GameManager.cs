/*
 * Sets up a game scene and runs two player-facing flows. On Awake it swaps each prefab reference
 * for a spawned, renamed instance and wires those instances to each other and to scene objects.
 * Start then passes the canvas to the device-support singleton and builds the road map.
 * GiveSecondChance revives the car after a crash, and the VIP methods grant or revoke VIP status
 * by writing PlayerPrefs flags. Instance is assigned in Awake, so other scripts can use it only
 * after this object has woken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several GameManagers wake, the last one to run holds the reference.
    /// </summary>
    public static GameManager Instance;
    public LevelGenerator LG;
    public GenerateRoad RG;
    public GameCanvasControl GCC;
    public ManSpawner MS;
    public LastDestinationControl LDC;
    public TargetWalker Car;
    public LocationGenerator LoGe;
    public Cam MC;
    public CrossingControl DeadCrossing;
    public GarageControl GaC;
    public AudioManager AM;
    /// <summary>
    /// Objects the car struck during the run. GiveSecondChance destroys the ones still alive and
    /// then empties the list.
    /// </summary>
    public List<GameObject> HitByCarEnemy = new List<GameObject>();
    public GameObject VIPActivatePanel;
    public GameObject VIPGiftPanel;
     void Awake()
    {
        Instance = this;
        // The first two normal cars are marked unlocked on every launch. CarType defaults to
        // NormalCar only when it is unset or empty.
        PlayerPrefs.SetInt("NormalCar0", 1);
        PlayerPrefs.SetInt("NormalCar1", 1);
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("CarType")))
            PlayerPrefs.SetString("CarType", "NormalCar");
        // Each Instantiate overwrites the prefab field with the spawned clone, so all later code
        // in this class works on the live instance rather than the asset.
        Car = Instantiate(Car);
        Car.name = "Car";
        LG = Instantiate(LG);
        LG.name = "Level Generator";
        RG = Instantiate(RG);
        RG.name = "Roads";
        MS = Instantiate(MS);
        MS.name = "Man Spawner";
        LDC = Instantiate(LDC);
        LDC.name = "Last Destination";
        LoGe = Instantiate(LoGe);
        LoGe.name = "Location Generator";
        // This wiring must come after every Instantiate above, otherwise some components would be
        // given prefab references instead of the live objects.
        GCC.Car = Car;
        Car.Roads = RG.transform;
        LG.GR = RG;
        RG.LG = LG;
        RG.GCC = GCC;
        RG.MS = MS;
        RG.LDC = LDC;
        RG.Car = Car;
        RG.LoGe = LoGe;
        MS.GCC = GCC;
        MS.Car = Car;
        MS.LDC = LDC;
        MC.Car = Car;
        LDC.Car = Car;
        GaC.transform.localScale = 1.25f * Vector3.one;
        AM.Car = Car;
    }
    // Use this for initialization
    void Start()
    {
        // Start runs after all Awake calls, so every injected reference is in place before the
        // road map is generated.
        DeviceSupport.Instance.GCC = GCC;
        DeviceSupport.Instance.setUpDeviceSupport();

        LG.generateRoadMap();
    }
    /// <summary>
    /// Does nothing unless DeadCrossing is set. The overlay snaps to opaque and fades out over 0.25
    /// s. During the fade, touch input and the car collider are off and ContinueState is true; the
    /// fade's completion callback turns them back and restarts the smoke.
    /// </summary>
    public void GiveSecondChance()
    {
        Singleton<GDPRConsentManager>.Instance.DisablefixConsentAlertWindow();
        if (DeadCrossing)
        {
            Car.CarSmoke.Pause();
            GCC.permitTouching = false;
            GCC.OverlayImage.DOFade(1, 0);
            GCC.OverlayImage.DOFade(0, 0.25f).OnComplete(() =>
            {
                GCC.OverlayImage.gameObject.SetActive(false);
                GCC.permitTouching = true;
                Car.GetComponent<BoxCollider2D>().enabled = true;
                Car.ContinueState = false;
                Car.CarSmoke.Play();
            });
            DeadCrossing.destoryTheCrossingCar();
            GCC.OverlayImage.gameObject.SetActive(true);
            Car.GetComponent<BoxCollider2D>().enabled = false;
            Car.ContinueState = true;
            MC.followCamera = true;
            Car.m_running = true;
            Car.m_speed = 0;
            Car.GameOver = false;
            GCC.GOPC.gameObject.SetActive(false);
            foreach (GameObject g in HitByCarEnemy)
            {
                // The null check skips enemies that were already destroyed elsewhere.
                if (g)
                    Destroy(g);
            }
            HitByCarEnemy.Clear();
            AudioManager.Instance.BGMusicActivity();
        }
    }
    /// <summary>
    /// Invoke finds ActivateVIPGiftPanel by name, so renaming that method silently stops the gift
    /// panel from appearing 1.35 s after the activation panel.
    /// </summary>
    public void GiveVIPAccess()
    {
        AudioManager.Instance.playSFX("CarUnlock", 0.5f);
        if (SettingsPanelControl.Instance.VibrationOn)
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
        PlayerPrefs.SetInt("VIP", 1);
        PlayerPrefs.SetInt("IndicatorForVIP", 1);
        if (GarageControl.Instance)
            GarageControl.Instance.gameObject.SetActive(false);
        if (VIPPanelControl.Instance)
            VIPPanelControl.Instance.gameObject.SetActive(false);
        // Unlocks the three VIP cars, VIPCar0 to VIPCar2. TakeAwayVIPAccess locks the same keys
        // again.
        for (int i = 0; i < 3; i++)
            PlayerPrefs.SetInt("VIPCar" + i, 1);
        // Passing true also returns Text components on inactive children, so labels under disabled
        // objects get the localized string too.
        Text[] t = VIPActivatePanel.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < t.Length; i++)
        {
            Debug.Log(" VIPActivatePanel text -------------" + t[i].text);
            if (t[i].text == "VIP ACTIVATED")
                t[i].text = "VIP激活";
        }
        VIPActivatePanel.SetActive(true);
        Invoke("ActivateVIPGiftPanel", 1.35f);
        DeviceSupport.Instance.SaveCurrentTime();
        if (HomePanelControl.Instance)
            HomePanelControl.Instance.CheckForButtonState();
    }
    public void TakeAwayVIPAccess()
    {
        PlayerPrefs.SetInt("VIP", 0);
        PlayerPrefs.SetInt("IndicatorForVIP", 0);
        // If a VIP car is selected, the selection falls back to normal car 0 and CarChanger swaps
        // the model before the VIP cars are relocked.
        if (PlayerPrefs.GetString("CarType") == "VIPCar")
        {
            PlayerPrefs.SetString("CarType", "NormalCar");
            PlayerPrefs.SetInt("CarId", 0);
            Car.GetComponent<CarChanger>().ChangeCar();
        }
        for (int i = 0; i < 3; i++)
            PlayerPrefs.SetInt("VIPCar" + i, 0);
    }
    public void ActivateVIPGiftPanel()
    {
        VIPGiftPanel.SetActive(true);
    }
}
