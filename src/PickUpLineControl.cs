/*
 * Copies this line's IndexNumber onto its IndexControl when setIndex runs.
 */
using UnityEngine;

public class PickUpLineControl : MonoBehaviour
{

    public int IndexNumber;
    public IndexControl IC;

    public void setIndex()
    {
        IC.IndexNumber = IndexNumber;
    }
}
