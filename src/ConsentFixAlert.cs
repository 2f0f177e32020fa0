/*
 * Behaviour whose per-frame update is empty, so it does no work.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsentFixAlert : MonoBehaviour
{
    void Update()
    {
    }
}
