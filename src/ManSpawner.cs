/*
 * Sets up a round's passengers. SpawnMen shuffles the Men prefab array in place, spawns one
 * passenger per pickup point, registers each with the car, and pairs pickup point i with drop-off
 * point i. Only then does it activate the game canvas. Men, DropOffPoints and GCC.PickUpManSprite
 * each need at least as many entries as PickUpPoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManSpawner : MonoBehaviour
{
    public List<PickUpLineControl> PickUpPoints;
    public List<DropLineControl> DropOffPoints;
    public ManController[] Men = new ManController[8];

    public TargetWalker Car;
    public GameCanvasControl GCC;
    public LastDestinationControl LDC;
    void ReshuffleMen(ManController[] MenArray)
    {
         for (int t = 0; t < MenArray.Length; t++ )
        {
            ManController tmp = MenArray[t];

               int r = Random.Range(t, MenArray.Length);
               MenArray[t] = MenArray[r];
               MenArray[r] = tmp;

        }
    }
    public void SpawnMen()
    {
        ReshuffleMen(Men);
        for(int i = 0; i<PickUpPoints.Count;i++)
        {
            // Passing true keeps the prefab's world placement; setPickandDropPoint then moves the
            // passenger onto its pickup point.
            ManController manobject = Instantiate(Men[i],transform,true);
            manobject.GCC = GCC;
            Car.MenToPickUpList.Add(manobject);
            setPickandDropPoint(i,manobject);
        }
        GCC.ActivateGameCanvas();
        
    }

    public void setPickandDropPoint(int index,ManController Man)
    {
      
        Man.transform.position = PickUpPoints[index].IC.transform.position;
        Man.transform.eulerAngles= PickUpPoints[index].IC.transform.eulerAngles;
        Man.Index = index;
        GCC.PickUpManSprite[index] = Man.popUpManSprite;

        Man.ManDropPoint = DropOffPoints[index].IG;
        Man.Car = Car;
        Man.LDC = LDC;
    }
}
