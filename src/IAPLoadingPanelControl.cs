/*
 * Spins a loading indicator and hides its own panel after eight seconds, or sooner after three
 * unbroken seconds without network reachability. OnEnable resets both timers, so each showing
 * starts fresh, and it also reassigns the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IAPLoadingPanelControl : MonoBehaviour
{
    public static IAPLoadingPanelControl Instance;
    public GameObject LoadingCircle;
    public float InternetReachabilityTimer;
    public float EnableTimer;


    private void OnEnable()
    {
        Instance = this;
        InternetReachabilityTimer = 0f;
        EnableTimer = 0f;
    }

    private void OnDisable()
    {
        InternetReachabilityTimer = 0f; 
    }

    private void Update()
    {
        // Rotates the indicator by -100 degrees per second around z, which is clockwise on screen.
        LoadingCircle.transform.Rotate(0f, 0f, -100f * Time.deltaTime);
        EnableTimer = EnableTimer + Time.deltaTime;
        if(EnableTimer >= 8f)
        {
            this.gameObject.SetActive(false);
        }
        // Any reachable frame resets the offline timer, so only continuous offline time counts: 2
        // s offline, then one online frame, then 2 s offline never reaches 3.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetReachabilityTimer += Time.deltaTime;
            if (InternetReachabilityTimer >= 3f)
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            InternetReachabilityTimer = 0f;
        }
    } 
}
