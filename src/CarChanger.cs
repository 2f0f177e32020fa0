/*
 * Applies the player's chosen car to the TargetWalker. It reads CarType and CarId from PlayerPrefs
 * and copies the matching sprites, bottom light color and height, and skid mark gradient from one
 * of three sets of parallel arrays. It runs on enable, and Awake stores it in Instance. Within a
 * set, every array is indexed by the same CarId, so each one needs an entry for every id that can
 * be stored. A CarType other than the three known strings changes nothing.
 */
using UnityEngine;

public class CarChanger : MonoBehaviour
{
    public static CarChanger Instance;
    public TargetWalker Car;
    public GameObject CarSmoke;
    public Gradient NormalSkidMarkColor;
    /// <summary>
    /// Indexed by CarId for VIP cars only; Normal and Video cars share NormalSkidMarkColor.
    /// </summary>
    public Gradient[] VIPSkidMarkColors;

    [Header("Normal Car Parammeters")]
    public Sprite[] NormalCarLightOffSprites;
    public Sprite[] NormalCarLightOnSprites;
    public Sprite[] NormalCarShadowSprites;
    public Color[] NormalCarBottomLightColors;
    public float[] NormlCarBottomLightPosition;


    [Header("Video Car Parammeters")]
    public Sprite[] VideoCarLightOffSprites;
    public Sprite[] VideoCarLightOnSprites;
    public Sprite[] VideoCarShadowSprites;
    public Color[] VideoCarBottomLightColors;
    public float[] VideoCarBottomLightPosition;

    [Header("VIP Car Parammeters")]
    public Sprite[] VIPCarLightOffSprites;
    public Sprite[] VIPCarLightOnSprites;
    public Sprite[] VIPCarShadowSprites;
    public Color[] VIPCarBottomLightColors;
    public float[] VIPCarBottomLightPosition;
    /// <summary>
    /// One object per VIP car id. Only the entry that matches the selected VIP id is turned on; for
    /// the other car types all of them are turned off.
    /// </summary>
    public GameObject[] VIPOObjectToActivate;

    private void Awake()
    {
        Instance = this;
    }
    private void OnEnable()
    {
        ChangeCar();
    }
    /// <summary>
    /// Returns 0 whichever branch runs, so the return value carries no information.
    /// </summary>
    public int ChangeCar()
    {
        string CarTypeString = PlayerPrefs.GetString("CarType");
        // GetInt returns 0 for a missing key, so an unset id selects the first car of its type.
        int CarId = PlayerPrefs.GetInt("CarId");
            if (CarTypeString == "NormalCar")
            {
                Car.GetComponent<SpriteRenderer>().sprite = NormalCarLightOffSprites[CarId];
                Car.LightOnSprite = NormalCarLightOnSprites[CarId];
                Car.LightOffSprite = NormalCarLightOffSprites[CarId];
                Car.CarShadow.GetComponent<SpriteRenderer>().sprite = NormalCarShadowSprites[CarId];
                Car.CarLightShadow.GetComponent<SpriteRenderer>().color = NormalCarBottomLightColors[CarId];
                // Only the y position of the light shadow comes from the array; x and z are set to
                // 0.
                Car.CarLightShadow.transform.localPosition = new Vector3(0, NormlCarBottomLightPosition[CarId], 0);
                Car.SkidMarkColor = NormalSkidMarkColor;
                // Smoke is shown for every Normal and Video car.
                CarSmoke.SetActive(true);
                for (int i = 0; i < VIPOObjectToActivate.Length; i++)
                {
                    VIPOObjectToActivate[i].SetActive(false);
                }
            }
            else if (CarTypeString == "VideoCar")
            {
                Car.GetComponent<SpriteRenderer>().sprite = VideoCarLightOffSprites[CarId];
                Car.LightOnSprite = VideoCarLightOnSprites[CarId];
                Car.LightOffSprite = VideoCarLightOffSprites[CarId];
                Car.CarShadow.GetComponent<SpriteRenderer>().sprite = VideoCarShadowSprites[CarId];
                Car.CarLightShadow.GetComponent<SpriteRenderer>().color = VideoCarBottomLightColors[CarId];
                Car.CarLightShadow.transform.localPosition = new Vector3(0, VideoCarBottomLightPosition[CarId], 0);
                Car.SkidMarkColor = NormalSkidMarkColor;
                CarSmoke.SetActive(true);
                for (int i = 0; i < VIPOObjectToActivate.Length; i++)
                {
                    VIPOObjectToActivate[i].SetActive(false);
                }
            }
            else if (CarTypeString == "VIPCar")
            {
                Car.GetComponent<SpriteRenderer>().sprite = VIPCarLightOffSprites[CarId];
                Car.LightOnSprite = VIPCarLightOnSprites[CarId];
                Car.LightOffSprite = VIPCarLightOffSprites[CarId];
                Car.CarShadow.GetComponent<SpriteRenderer>().sprite = VIPCarShadowSprites[CarId];
                Car.CarLightShadow.GetComponent<SpriteRenderer>().color = VIPCarBottomLightColors[CarId];
                Car.CarLightShadow.transform.localPosition = new Vector3(0, VIPCarBottomLightPosition[CarId], 0);
                Car.SkidMarkColor = VIPSkidMarkColors[CarId];
                for (int i = 0; i < VIPOObjectToActivate.Length; i++)
                {
                    if (i == CarId)
                    {
                        VIPOObjectToActivate[i].SetActive(true);
                    }
                    else
                    {
                        VIPOObjectToActivate[i].SetActive(false);
                    }
                }
                // VIP car 1 is the only car in these branches that is shown without smoke.
                if (CarId == 1)
                {
                    CarSmoke.SetActive(false);
                }
                else
                {
                    CarSmoke.SetActive(true);
                }
            }
        return 0;
    }    
}
