/*
 * Inspector-set data only: two side flags and an index number, no behaviour.
 */
using UnityEngine;

public class IndexControl : MonoBehaviour
{
    public bool right;
    public bool middle;
    public int IndexNumber;
}
