/*
 * Holds per-path placement data for location pointers and can destroy the GameObject of its path
 * controller. ReturnPointerPositioin picks one of four configured offsets from two flags.
 */
using UnityEngine;

public class PathPoints : MonoBehaviour
{
    public FollowPath m_pathController;
    public Vector3 placeGap,nextPlaceGap;


    [Header("Location Pointer Parameter")]
    
    public Vector3 PointerPositionLeft;
    public Vector3 PointerPositionRight;
    public Vector3 PointerPositionLeftCrossing;
    public Vector3 PointerPositionRightCrossing;

    [Header("Fixed Pointer Locatoin")]
    public bool FixedLocationPointters;
    public Vector3[] FixedPoints = new Vector3[2];
    public int[] FixedPointTypeIndex = new int[2];
    public void DestroyTheFollowPath()
    {
        Destroy(m_pathController.gameObject);
    }

    /// <summary>
    /// Left without crossing gives PointerPositionLeft and left with crossing gives
    /// PointerPositionLeftCrossing. Right without crossing gives PointerPositionRight and right
    /// with crossing gives PointerPositionRightCrossing.
    /// </summary>
    public Vector3 ReturnPointerPositioin(bool Left,bool Crossing)
    {
        //true , false return Left
        if(Left == true && Crossing == false )
        {
            return PointerPositionLeft;
        }
        //true , true return LeftCrossing
        else if (Left == true)
        {
            if(Crossing == true)
            {
                return PointerPositionLeftCrossing;
            }
        }

        //false , false return Right
        if(Left == false && Crossing == false )
        {
            return PointerPositionRight;
        }
        //false , true return RightCrossing
        else  
        {
            return PointerPositionRightCrossing;
        }


    }
    
}
