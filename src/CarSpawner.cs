/*
 * Spawns traffic cars from this object's position on a repeating timer. Awake builds CarsToSpawn
 * from the first entries of EnemmyCars, taking more as CurrentLevel rises. It can add the last
 * entry as a truck, shuffles the list, and shortens the spawn interval past level 10. Each
 * SpawnCar call creates the next car until every listed car has one instance, then reuses those
 * instances in turn. It links each car to the previous one and schedules itself again with Invoke
 * until stopSpawnCar cancels it. Path-following spawners keep creating new cars and wrap their
 * index instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarSpawner : MonoBehaviour
{

    public GameObject[] EnemmyCars = new GameObject[2];

    private GameObject EnemyCar;
    public List <GameObject> CarsToSpawn = new List<GameObject>();
    public List<GameObject> CarsSpawned = new List<GameObject>();
    
    public bool followPath;
    public FollowPath m_pathController;   
    public bool spawnTruck;
    private int spawnRange;
    private int currentSpawnNumber = 0;
    
    public bool fixedSpwanRate;
    public float spawnRateMin;
    public float SpawnRateMax;
    public float MinCarSpeed = 4;
    public float MaxCarSpeed = 6;
    private GameObject previousCar;
    public float SpawnRate;
    public bool isFlyOver;
    public CrossingControl CC;  
    
    public GameObject EnemyCarsContainer;

    public TargetWalker Car;
    /// <summary>
    /// Clamps the interval to floors of 1.1 s for the minimum and 2.1 s for the maximum, and is
    /// ignored when the rate is fixed. For example, a minimum of 1.0 becomes 1.1, while a maximum
    /// of 2.5 stays 2.5.
    /// </summary>
    public void ChangeSpawnRate(float minSpawnRate,float MaxSpawnRate)
    {
        if (fixedSpwanRate)
        {
            return;
        }
        if(minSpawnRate <= 1.1f)
        {
            spawnRateMin = 1.1f;
        }
        else
        {
            spawnRateMin = minSpawnRate;
        }
        if (MaxSpawnRate <= 2.1f)
        {
            SpawnRateMax = 2.1f;
        }
        else
        {
            SpawnRateMax = MaxSpawnRate;
        }
    }
    void ReshuffleCars(GameObject[] Cars)
    {
        for (int i = 0; i < spawnRange; i++)
        {
            GameObject Car = Cars[i];
            int randomIndex = UnityEngine.Random.Range(i, spawnRange);
            Cars[i] = Cars[randomIndex];
            Cars[randomIndex] = Car;
        }
    }
    /// <summary>
    /// Fisher–Yates shuffle over the first spawnRange entries, swapping each slot with a random
    /// slot at or after it.
    /// </summary>
    void ReshuffleCarsList(List<GameObject> Cars)
    {
        for (int i = 0; i < spawnRange; i++)
        {
            GameObject Car = Cars[i];
            int randomIndex = UnityEngine.Random.Range(i, spawnRange);
            Cars[i] = Cars[randomIndex];
            Cars[randomIndex] = Car;
        }
    }
    void Awake()
    {
         if (!fixedSpwanRate)
         {
             spawnRateMin = 1.6f;
             SpawnRateMax = 2.6f;
         }   
          int CurrentLevel = PlayerPrefs.GetInt("CurrentLevel");
        int TillCar = 9;
         // Starts at 9 cars and adds one every 5 levels, capped at the last index, so the last
         // entry is added only as the truck. At level 12 this gives 9 + 2 = 11 cars, if EnemmyCars
         // has at least 12 entries.
         TillCar += (CurrentLevel / 5);
        if (TillCar > EnemmyCars.Length-1)
        {
            TillCar = EnemmyCars.Length-1;
        }
        for (int i = 0; i < TillCar; i++)
        {
            CarsToSpawn.Add(EnemmyCars[i]);
        }
        if (spawnTruck)
        {
            CarsToSpawn.Add(EnemmyCars[EnemmyCars.Length-1]);
        }
        // Must be set before the shuffle, which uses it as the range.
        spawnRange = CarsToSpawn.Count;
        ReshuffleCarsList(CarsToSpawn);

        if (CurrentLevel > 10)
        {
            if (!fixedSpwanRate)
            {
                // Lowers both bounds by 0.01 s per level above 10. At level 30 this gives 1.6 −
                // 0.2 = 1.4 and 2.6 − 0.2 = 2.4, before ChangeSpawnRate applies its floors.
                float tempMinSpawnrate = spawnRateMin - ((CurrentLevel - 10) * 0.01f);
                float tempMaxSpawnrate = SpawnRateMax - ((CurrentLevel - 10) * 0.01f);
                ChangeSpawnRate(tempMinSpawnrate, tempMaxSpawnrate);
            }
        }
    }
    public void stopSpawnCar()
    {
        CancelInvoke();
    }
    public void SpawnCar()
    {
        EnemyCarFollowScript EnemyFollowScript  = null;
        // Path spawners create a new car on every call; other spawners create cars only until each
        // listed car has one instance.
        if (currentSpawnNumber < spawnRange||(followPath && m_pathController!=null))
        {
            EnemyCar =Instantiate(CarsToSpawn[currentSpawnNumber], EnemyCarsContainer.transform, true);
            EnemyCar.GetComponent<EnemyCarControl>().CS = this;
            EnemyFollowScript = EnemyCar.GetComponent<EnemyCarFollowScript>();
            CarsSpawned.Add(EnemyCar);
        }
        else
        {
            // Reuses existing instances in order. With spawnRange 10 and currentSpawnNumber 12,
            // CarsSpawned[2] is moved back to the spawn point.
            EnemyCar = CarsSpawned[currentSpawnNumber % spawnRange];   
        }
        // Fly-over styling goes only on newly created cars, because reused ones already have it:
        // drawn higher, trigger collider, 1.1× scale, default layer.
        if (isFlyOver && currentSpawnNumber < spawnRange)
        {
            EnemyCar.GetComponent<SpriteRenderer>().sortingOrder = 12;
            EnemyCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 11;
            EnemyCar.GetComponent<BoxCollider2D>().isTrigger = true;
            EnemyCar.transform.localScale = 1.1f * EnemyCar.transform.localScale;
            EnemyCar.layer = 0;
        }
        if (followPath && m_pathController!= null)
        {         
            // After the car at index spawnRange − 1 is created, the index resets to 0, and the
            // increment at the end makes it 1, so the cycle continues from index 1.
            if (currentSpawnNumber >= spawnRange-1)
            {
                currentSpawnNumber = 0;
            }
        }
        EnemyCar.transform.position = transform.position;
        EnemyCar.transform.eulerAngles = transform.eulerAngles;
        float tempSpeed = UnityEngine.Random.Range(MinCarSpeed, MaxCarSpeed);
        // Path followers get speed 5 from the follow script below instead of this random speed.
        if (!followPath)
        {
            EnemyCar.GetComponent<EnemyCarControl>().speed = tempSpeed;
        }
        // Links each car to the car spawned just before it; the first car has none.
        if (previousCar)
        {
            EnemyCar.GetComponent<EnemyCarControl>().SetPreviousCar(previousCar);
        }
        previousCar = EnemyCar;
        if (followPath && m_pathController != null)
        {
            EnemyFollowScript.pathController = m_pathController;
            EnemyFollowScript.enabled = true;
            EnemyFollowScript.running = true;
            EnemyFollowScript.speed = 5;
            EnemyCar.GetComponent<EnemyCarControl>().followPath= true;
        }
        EnemyCar.SetActive(true);
        SpawnRate = UnityEngine.Random.Range(spawnRateMin, SpawnRateMax);
        // A car slower than the midpoint speed gets a longer gap: a random interval plus
        // spawnRateMin, capped at SpawnRateMax. With a minimum of 1.6, a maximum of 2.6 and a roll
        // of 2.0, the result is 3.6, capped to 2.6.
        if (tempSpeed < (MinCarSpeed+MaxCarSpeed)/2)
        {
            SpawnRate = UnityEngine.Random.Range(spawnRateMin, SpawnRateMax) + spawnRateMin;
            if (SpawnRate > SpawnRateMax)
            {
                SpawnRate = SpawnRateMax;
            }
        }
        currentSpawnNumber += 1;
        // Reschedules itself by name; the CancelInvoke in stopSpawnCar ends the chain.
        Invoke("SpawnCar", SpawnRate);
    }

    // Use this for initialization
    void Start()
    {
    }
    
}
