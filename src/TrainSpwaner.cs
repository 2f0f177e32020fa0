/*
 * Spawns trains in a self-rescheduling Invoke chain and reuses at most spawnRange instances, which
 * Awake sets to 2. Each spawn gets a random speed, the spawner's rotation and a back-reference,
 * and is placed 6 units off the spawner along an axis picked by rotation. The next spawn is then
 * queued after a random delay, and StopSpawnTrain cancels every pending Invoke on this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainSpwaner : MonoBehaviour
{
    public float MinCarSpeed = 4.0f;
    public float MaxCarSpeed = 6.0f;
    public GameObject train;
    GameObject newtrain;

    public float spawnRateMin;
    public float SpawnRateMax;
    public float SpawnRate;
    public int rotation = 90;
    public TargetWalker Car;
    public CrossingControl CC;
    public List<GameObject> Trains = new List<GameObject>();
    public GameObject EnemyCarsContainer;
    public int spawnRange;
    public int spawnCounter;


    private void Awake()
    {
        spawnRange = 2;
    }

    public void SpawnTrain()
    {
        if (spawnCounter < spawnRange)
        {
            //新建车辆最多两辆
            newtrain = Instantiate(train, EnemyCarsContainer.transform, true);
            Trains.Add(newtrain);
        }
        else
        {
            // Round-robin reuse: counts 0 and 1 instantiate new trains, then count 2 reuses
            // Trains[0], 3 reuses Trains[1], and so on.
            newtrain = Trains[spawnCounter % spawnRange];
        }
        //车辆速度为4-6随机速度
        newtrain.GetComponent<EnemyCarControl>().speed = Random.Range(MinCarSpeed, MaxCarSpeed);
        //车辆初始位置当前的父节点位置偏移
        newtrain.transform.position = transform.position + new Vector3(6f, 0f, 0f);
        newtrain.transform.eulerAngles = this.transform.eulerAngles;
        // Any rotation other than 90, -90, 0 or 180 keeps the default +6 on x set above.
        if (rotation == 90)
        {
            newtrain.transform.position = transform.position + new Vector3(6f, 0f, 0f);

        }

        if (rotation == -90)
        {
            newtrain.transform.position = transform.position - new Vector3(6f, 0f, 0f);
        }
        if (rotation == 0)
        {
            newtrain.transform.position = transform.position - new Vector3(0f, 6f, 0f);
        }
        if (rotation == 180)
        {
            newtrain.transform.position = transform.position + new Vector3(0f, 6f, 0f);
        }
        newtrain.GetComponent<EnemyCarControl>().TS = this;
        newtrain.SetActive(true);


        spawnCounter++;//记录汽车生成的次数
        SpawnRate = Random.Range(spawnRateMin, SpawnRateMax);
        // SpawnTrain queues itself again, so one outside call keeps spawning until StopSpawnTrain.
        Invoke("SpawnTrain", SpawnRate);

    }

    public void StopSpawnTrain()
    {
        CancelInvoke();
    }

    void Start()
    {

    }

}
