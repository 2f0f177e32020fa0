/*
 * Keeps the camera at a fixed offset from the car once StartFollowCamera has been called. The
 * update runs in LateUpdate, so it uses the car's final position for the frame. Awake also sorts
 * the map behind other sprites and shifts it up or down by a random amount of up to 10 units.
 */
using UnityEngine;

public class Cam : MonoBehaviour

{
    public TargetWalker Car;

    public bool followCamera;

    public GameObject map;

    public float xoff;
    public float yoff;

    Transform thisCam;
    Transform thisCar;

    Vector3 offset = Vector3.zero;

    void Awake()
    {
        thisCam = transform;
        thisCar = Car.transform;
        map.GetComponent<Renderer>().sortingOrder = -10;
        map.transform.position += new Vector3(0, Random.Range(-10f, 10f), 0);
        map.gameObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
    }

    public void StartFollowCamera()
    {
        // These are negated into offset, which makes offset equal to camera minus car, so
        // following begins without a jump in x or y.
        xoff = Car.transform.position.x - transform.position.x;
        yoff = Car.transform.position.y - transform.position.y;

        //z is the camera offset
        offset = new Vector3(xoff * -1, yoff * -1, -10);

        followCamera = true;
    }

    void LateUpdate()
    {
        if (followCamera)
        {
            thisCam.position = thisCar.position + offset;
        }
    }
}
