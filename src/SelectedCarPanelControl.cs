/*
 * Shows the car the player selected, either in a single normal-car display or by enabling one of
 * the VIP car display's children. It then asks the object tagged "Car" to refresh through
 * CarChanger. Update spins two decorations in opposite directions every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedCarPanelControl : MonoBehaviour
{
    public static SelectedCarPanelControl Instance;
    public GameObject FirstCarDisplay;
    public GameObject VIPCarDisplay;

    public Image FirstCarShadow;
    public Image FirstCar;

    public GameObject RotateDeco1;
    public GameObject rotateDeco2;

    public float[] NomralCarLightPositionY;
    public float[] NormalCarightScalle;

    public float[] VideoCarLightPositionY;
    public float[] VideoCarLightScale;

    void Awake()
    {
        // Overwrites the static each time, so it points to the last panel to wake.
        Instance = this;
    }

    public void Update()
    {
        // Deco1 turns at 50° per second and deco2 at −75° per second.
        var z = 50;
        RotateDeco1.transform.Rotate(0, 0, z * Time.deltaTime);
        rotateDeco2.transform.Rotate(0, 0, -1.5f * z * Time.deltaTime);
    }

    /// <summary>
    /// A normal car swaps the shadow and car sprites. A VIP car ignores the sprites and is chosen
    /// by carId. Both paths call ChangeCar on the first object tagged "Car", which throws if none
    /// is found.
    /// </summary>
    public void showTheSelectedCar(Sprite carSprite, Sprite shadowSprite, bool isVIP, int carId)
    {

        if (isVIP == false)
        {
            VIPCarDisplay.SetActive(false);
            FirstCarDisplay.SetActive(true);
            FirstCarShadow.sprite = shadowSprite;
            FirstCar.sprite = carSprite;

           GameObject car = GameObject.FindGameObjectWithTag("Car");
            car.GetComponent<CarChanger>().ChangeCar();


            return;
        }
        else if (isVIP == true)
        {
            VIPCarDisplay.SetActive(true);
            FirstCarDisplay.SetActive(false);

            // Only children 0–2 are hidden first, so the chosen car is the only one visible when
            // carId is in 0–2; carId must be a valid child index.
            for (int i = 0; i < 3; i++)
            {
                VIPCarDisplay.transform.GetChild(i).gameObject.SetActive(false);
            }


            VIPCarDisplay.transform.GetChild(carId).gameObject.SetActive(true);

            GameObject car = GameObject.FindGameObjectWithTag("Car");
            car.GetComponent<CarChanger>().ChangeCar();
        }
    }
}
