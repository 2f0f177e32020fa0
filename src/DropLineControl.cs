/*
 * Marks a drop-off line; GenerateRoad reads IG's position as the drop spot.
 */
using UnityEngine;

public class DropLineControl : MonoBehaviour
{
    public IndexControl IG;
}
