using UnityEngine;

public class CrossingControl : MonoBehaviour
{
    /// <summary>
    /// Clears the crossing for a second chance: its spawners stop and the cars and trains they
    /// made are destroyed.
    /// </summary>
    public void destoryTheCrossingCar()
    {
        foreach (CarSpawner spawner in GetComponentsInChildren<CarSpawner>(true))
        {
            spawner.stopSpawnCar();
            foreach (GameObject car in spawner.CarsSpawned)
            {
                Destroy(car);
            }
            spawner.CarsSpawned.Clear();
        }
        foreach (TrainSpwaner spawner in GetComponentsInChildren<TrainSpwaner>(true))
        {
            spawner.StopSpawnTrain();
            foreach (GameObject train in spawner.Trains)
            {
                Destroy(train);
            }
            spawner.Trains.Clear();
        }
    }
}
