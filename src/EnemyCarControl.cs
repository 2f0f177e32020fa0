using UnityEngine;

public class EnemyCarControl : MonoBehaviour
{
    public CarSpawner CS;
    public TrainSpwaner TS;
    public float speed;
    public bool followPath;
    public float CarGap = 2f;
    public float TravelDistance = 14f;

    GameObject previousCar;

    public void SetPreviousCar(GameObject car)
    {
        previousCar = car;
    }

    void FixedUpdate()
    {
        if (followPath)
        {
            // EnemyCarFollowScript drives the car; once its path ends the car is done.
            if (!GetComponent<EnemyCarFollowScript>().running)
            {
                gameObject.SetActive(false);
            }
            return;
        }
        // A car keeps behind the one spawned before it on the same lane.
        if (previousCar && previousCar.activeInHierarchy)
        {
            float ahead = Vector3.Dot(previousCar.transform.position - transform.position, transform.up);
            if (ahead > 0 && ahead < CarGap)
            {
                return;
            }
        }
        transform.position += transform.up * speed * Time.deltaTime;
        // Once past the crossing it waits, inactive, for its spawner to use it again.
        Transform spawner = CS ? CS.transform : TS.transform;
        if (Vector3.Distance(transform.position, spawner.position) > TravelDistance)
        {
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Car"))
        {
            // It stays where it hit until a second chance destroys it.
            enabled = false;
            if (followPath)
            {
                GetComponent<EnemyCarFollowScript>().running = false;
            }
            GameManager.Instance.HitByCarEnemy.Add(gameObject);
            GameManager.Instance.DeadCrossing = CS ? CS.CC : TS.CC;
        }
    }
}
