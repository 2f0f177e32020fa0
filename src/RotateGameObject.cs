/*
 * Spins its object about the Z axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateGameObject : MonoBehaviour
{
    public float speed = 70f;

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
    }
}
