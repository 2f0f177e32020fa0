/*
 * Moves a child shadow object under a 2D car according to the car's rigidbody rotation. Each frame
 * the angle is folded into (-180, 180). Then a piecewise-linear formula sets the shadow's local X
 * and Y offset within shadowMagnitude.
 */
using UnityEngine;

public class ShadowControl : MonoBehaviour
{

	Rigidbody2D Rb;
	public GameObject CarShadow;
	float ShadowXPosition, shadowYPosition;
	public float shadowMagnitude = 0.25f;
	float CarRotation;
	float Slope, mulitplier,CarRotationAbs;
	void Start()
	{
		Rb = GetComponent<Rigidbody2D>();
		// Offset change per degree; with the default 0.25 this is 0.25/90.
		Slope = shadowMagnitude / 90f;
		mulitplier = 1;
	}
	
	void Update ()
	{
		CarRotation = Mathf.Repeat(Rb.rotation, 360f);
		//Clipping Range of Rotation
		if (CarRotation > 0)
        {
			// Maps [0,360) to the range (-180,180): 200 becomes -180+20 = -160, and 300 becomes
			// -90+30 = -60.
			int i = ((int)CarRotation / 90) % 4;
			if (i < 1)
            {
				CarRotation %= 90;   /* Region 1 */
            }
			else if (i < 2)
			{
				CarRotation = 90 + (CarRotation % 90);  /* Region 2 */
			}
			else if (i < 3)
			{
				CarRotation = -180 + (CarRotation % 90);  /* Region 3 */
			}
			else if (i < 4)
			{
				CarRotation = -90 + (CarRotation % 90);  /* Region 4 */
			}
		}

		CarRotationAbs = Mathf.Abs(CarRotation);
		if (CarRotation < 0)
        {
			mulitplier = -1f;
        }
        else
        {
			mulitplier = 1f;
		}
		// With the default magnitude, 45° gives (-0.125, -0.125) and -45° gives (0.125, -0.125).
		// At 90° it gives (-0.25, 0), which the second branch continues: 135° gives (-0.125,
		// 0.125).
		if (CarRotationAbs>=0 && CarRotationAbs <= 90)
        {
			ShadowXPosition =  -Slope  * CarRotation;
			shadowYPosition = mulitplier * Slope * CarRotation -  shadowMagnitude;
		}
		else if (CarRotationAbs> 90  && CarRotationAbs <= 180)
        {
			ShadowXPosition = Slope * CarRotation - mulitplier * shadowMagnitude * 2;
			shadowYPosition = mulitplier * Slope * CarRotation - shadowMagnitude ;

		}

		CarShadow.transform.localPosition = new Vector3(ShadowXPosition, shadowYPosition,0);
	}
}
