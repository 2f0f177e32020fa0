/*
 * Builds one level's road as an ordered list of PathPoints pieces from the saved level number. It
 * passes that list, with a monument-level flag, to GR.PlaceRoads. The level sets the passenger
 * count, the crossings per stretch and the crossing kinds, each capped by the inspector limits.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public GenerateRoad GR;

    [Header("Road Pieces")]
    public PathPoints StartRoad;
    public PathPoints StraightRoad;
    public PathPoints PickUpRoad;
    [Tooltip("0 = straight, 1 = left/right")]
    public PathPoints[] DropRoads = new PathPoints[2];
    [Tooltip("car crossing, path car crossing, flyover, train crossing")]
    public PathPoints[] CrossingRoads;
    public PathPoints FinishRoad;

    [Header("Level Parameters")]
    public int MaxPassengers = 5;
    public int MaxCrossings = 2;
    public int MonumentEveryLevel = 5;

    /// <summary>
    /// Lays out the saved CurrentLevel: start, then for each passenger a pick-up and a drop with
    /// crossings after each, then the finish. A fresh save plays level 1.
    /// </summary>
    public void generateRoadMap()
    {
        int level = PlayerPrefs.GetInt("CurrentLevel");
        if (level == 0)
        {
            level = 1;
            PlayerPrefs.SetInt("CurrentLevel", level);
        }
        // Integer division grows these values in steps. Level 1 gives 1 passenger, no crossings
        // and 1 crossing kind. Level 5 gives 3 passengers, 2 crossings and 2 kinds. From level 8
        // on, passengers stay at the default cap of 5.
        int passengers = Mathf.Clamp(1 + level / 2, 1, MaxPassengers);
        int crossings = Mathf.Clamp(level / 2, 0, MaxCrossings);
        int crossingTypes = Mathf.Clamp(1 + level / 3, 1, CrossingRoads.Length);
        // This is 1 on every MonumentEveryLevel-th level (5, 10, ... by default) and 0 otherwise;
        // a MonumentEveryLevel of 0 makes the modulo throw.
        int FinalorNormal = level % MonumentEveryLevel == 0 ? 1 : 0;

        List<PathPoints> roadMap = new List<PathPoints> { StartRoad, StraightRoad };
        for (int i = 0; i < passengers; i++)
        {
            roadMap.Add(PickUpRoad);
            AddCrossings(roadMap, crossings, crossingTypes);
            if (i == passengers - 1)
            {
                // Only the last drop asks GR.LDC for its piece, and the value returned is used
                // directly as an index into DropRoads.
                roadMap.Add(DropRoads[GR.LDC.returnPlacementType(FinalorNormal, GR.GCC.cityInfoIndex)]);
            }
            else
            {
                roadMap.Add(DropRoads[1]);
            }
            AddCrossings(roadMap, crossings, crossingTypes);
        }
        roadMap.Add(FinishRoad);
        GR.PlaceRoads(roadMap, FinalorNormal);
    }

    void AddCrossings(List<PathPoints> roadMap, int count, int types)
    {
        for (int i = 0; i < count; i++)
        {
            roadMap.Add(CrossingRoads[Random.Range(0, types)]);
        }
    }
}
