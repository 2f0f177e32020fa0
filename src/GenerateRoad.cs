/*
 * Builds a level's road from a list of piece prefabs and tracks which crossings belong to each
 * stretch between pick-ups. PlaceRoads places the pieces end to end, registers pick-up and drop
 * lines with the ManSpawner, groups plain pieces' crossings into segments and adds location lines
 * on alternating sides. It then moves the car to the first path point, sets the last destination
 * and spawns the passengers. The segment calls afterwards start or halt every active car and train
 * spawner in one segment.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateRoad : MonoBehaviour
{
    public LevelGenerator LG;
    public GameCanvasControl GCC;
    public ManSpawner MS;
    public LastDestinationControl LDC;
    public TargetWalker Car;
    public LocationGenerator LoGe;
    public LocationControl LocationLine;

    // Segment n holds the crossings after pick-up n (segment 0: before the first pick-up).
    List<List<CrossingControl>> segments = new List<List<CrossingControl>>();

    /// <summary>
    /// Places the road pieces as children in driving order, each one after the exit of the one
    /// before, and joins what lies on them: pick-up and drop lines, crossings, location lines,
    /// the last destination and the passengers.
    /// </summary>
    public void PlaceRoads(List<PathPoints> roadMap, int FinalorNormal)
    {
        // Each piece goes at exit + placeGap, and the next exit is its position + nextPlaceGap;
        // for example, placeGap (0,2) and nextPlaceGap (0,10) from (0,0) put the piece at (0,2)
        // and the next exit at (0,12).
        Vector3 exit = transform.position;
        Vector3 lastDropPosition = exit;
        bool left = true;
        // Segment 0 exists before the loop, so crossings ahead of the first pick-up have a list to
        // join.
        segments.Add(new List<CrossingControl>());
        foreach (PathPoints piece in roadMap)
        {
            PathPoints road = Instantiate(piece, transform, true);
            road.transform.position = exit + road.placeGap;
            exit = road.transform.position + road.nextPlaceGap;

            PickUpLineControl pickUp = road.GetComponentInChildren<PickUpLineControl>();
            DropLineControl drop = road.GetComponentInChildren<DropLineControl>();
            CrossingControl crossing = road.GetComponent<CrossingControl>();
            // Only one branch runs per piece, so a crossing on a pick-up, drop or start piece
            // joins no segment and gets no location line.
            if (pickUp)
            {
                // IndexNumber is the count before adding, so pick-ups are numbered 0, 1, 2 in road
                // order; the first one opens segment 1.
                pickUp.IndexNumber = MS.PickUpPoints.Count;
                pickUp.setIndex();
                MS.PickUpPoints.Add(pickUp);
                segments.Add(new List<CrossingControl>());
            }
            else if (drop)
            {
                MS.DropOffPoints.Add(drop);
                // The last drop in road order wins; with no drop line, the destination stays at
                // this object's position.
                lastDropPosition = drop.IG.transform.position;
            }
            else if (!road.GetComponentInChildren<StartLineControl>())
            {
                if (crossing)
                {
                    segments[segments.Count - 1].Add(crossing);
                }
                PlaceLocationLines(road, left, crossing);
                // left flips only on plain pieces, so their location lines alternate sides.
                left = !left;
            }
        }
        // Child 0 is the first placed piece only if this object had no children before, and
        // roadMap must not be empty.
        Car.transform.position = transform.GetChild(0).GetComponent<PathPoints>().m_pathController.points[0].position;
        LDC.FinalorNormal = FinalorNormal;
        LDC.PlaceLastPosition(lastDropPosition, FinalorNormal);
        MS.SpawnMen();
    }

    /// <summary>
    /// The CrossingControl argument converts to bool through Unity's object check, so a missing
    /// crossing passes false.
    /// </summary>
    void PlaceLocationLines(PathPoints road, bool left, bool crossing)
    {
        if (road.FixedLocationPointters)
        {
            // FixedPointTypeIndex is read at the same index, so it needs at least as many entries
            // as FixedPoints.
            for (int i = 0; i < road.FixedPoints.Length; i++)
            {
                LocationControl line = Instantiate(LocationLine, LoGe.transform, true);
                line.transform.position = road.transform.position + road.FixedPoints[i];
                line.textAllignMent = (LocationControl.TextAllignMent)road.FixedPointTypeIndex[i];
            }
        }
        else
        {
            LocationControl line = Instantiate(LocationLine, LoGe.transform, true);
            line.transform.position = road.transform.position + road.ReturnPointerPositioin(left, crossing);
            line.textAllignMent = left ? LocationControl.TextAllignMent.Right : LocationControl.TextAllignMent.Left;
        }
    }

    public void SpawnCarForSegment(int segment)
    {
        SetSegmentTraffic(segment, true);
    }

    public void StopSpawnCarForSegment(int segment)
    {
        SetSegmentTraffic(segment, false);
    }

    void SetSegmentTraffic(int segment, bool run)
    {
        // Out-of-range segment numbers are ignored rather than throwing.
        if (segment < 0 || segment >= segments.Count)
        {
            return;
        }
        foreach (CrossingControl crossing in segments[segment])
        {
            // GetComponentsInChildren without true skips inactive spawners, so spawners on
            // disabled objects are not touched here.
            foreach (CarSpawner spawner in crossing.GetComponentsInChildren<CarSpawner>())
            {
                if (run)
                    spawner.SpawnCar();
                else
                    spawner.stopSpawnCar();
            }
            foreach (TrainSpwaner spawner in crossing.GetComponentsInChildren<TrainSpwaner>())
            {
                if (run)
                    spawner.SpawnTrain();
                else
                    spawner.StopSpawnTrain();
            }
        }
    }
}
