/*
 * Moves a car along a chain of Bezier-sampled points on each physics step. The player car
 * (Character) is sped up by touch and braked without it, while other cars run at EnemyCarSpeed.
 * chooseNextRoad loads each road in turn from the children of Roads. MoveTarget advances a 0..1
 * fraction from the last start point toward the current list point, snaps to control points,
 * raises OnChangeNode, and when the list ends either chains to the next road or stops. FixedUpdate
 * must set m_speed before MoveTarget reads it, and trigger and collision callbacks drive the
 * start, finish, pickup, drop, stop and crash flows through shared flags and PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class TargetWalker : MonoBehaviour
{
    /// <summary>
    /// Units per second used by MoveTarget. StopActivity sets it to 0, and while it is 0 the
    /// braking branch of FixedUpdate is skipped, so the car stays put until the next touch.
    /// </summary>
    public float m_speed = 5.0F; //Default speed
    public float m_MaxSpeed = 20;
    public float m_MinSpeed = 2;
    /// <summary>
    /// While true, each section's length is measured again from its new start point, so the car
    /// keeps the same speed in units per second however far apart the points are.
    /// </summary>
    private bool m_constantGlobalSpeed = true;
    public FollowPath m_pathController;
    public List<Vector3> m_list = new List<Vector3>();
    public bool m_running = false;
    public bool m_keepRotation;               //The point holds the rotation of targetwalker so there is don't need to fo anything at all more..

    /// <summary>
    /// Index into m_list of the point the car is heading toward, not a control-point index.
    /// </summary>
    private int m_currentNode = 0;
    private Vector3 m_lastStartPoint;
    private Quaternion m_lastStartRotation;
    /// <summary>
    /// Length of the current section. MoveTarget divides the step distance by it to get how much to
    /// add to m_time.
    /// </summary>
    private float m_currentDistance = 1;
    private float m_time = 0;
    private int manualNextNode;
    public ChangeNode OnChangeNode;
    private bool manualMoveNode = false;

    /// <summary>
    /// Control-point index of the latest section end. tmpRealNode starts at -1 so the first control
    /// point always raises OnChangeNode.
    /// </summary>
    private int actualRealNode = 0;
    private int tmpRealNode = -1;

    /// <summary>
    /// While nonzero, MoveTarget does nothing until Time.time passes startTime + waitTime. It is
    /// reset to 0 at every section end.
    /// </summary>
    private float waitTime = 0;
    private float startTime = 0;
    public float EnemyCarSpeed = 5;


    private Rigidbody2D physicBody;

    public GameObject SkidMark;
    public GameObject leftSkidMark;
    public GameObject RightSkidMark;

    bool skidSpwned = false;
    public bool Character;
    public bool LevelComplete;
    public GameObject CarDestroyParticle;
    public float DistanceTraveled = 0;
    public float TotalDistance;
    private Vector3 previousPosition;

    public bool pickUpAction;
    public bool stopAction;
    public bool dropAction;
    public List<ManController> MenToPickUpList;
    public int currentManIndex;

    public GameObject MoneyParticle;
    public int menPicked = 0;
    public int MenDropped = 0;
    public Sprite collisoinSprite;

    public bool DontShowLocation = false;
    public bool DontShowTexting = false;
    public GameObject lastLocationPopUp;
    public GameObject CarLight;
    public GameObject CarShadow;
    public GameObject CarLightShadow;
    public Sprite[] CarLightSprite = new Sprite[2];
    public Sprite LightOnSprite;
    public Sprite LightOffSprite;
    public Color[] carLightCOlor = new Color[2];

    public Transform Roads;
    /// <summary>
    /// Index of the next child of Roads that chooseNextRoad will load.
    /// </summary>
    public int nextRoad=0;
    bool cityPanelShown = false;

    public bool GameOver = false;
    bool skidForPickUp;
    public bool DeadCrossingSet;
    public float accelarateRate = 10;
    public float decclerateRate = 2;
    public bool TouchDetected;
    public bool ContinueState;
    public ParticleSystem CarSmoke;
    public TextMeshPro CashText;
    public Gradient SkidMarkColor;

    Transform thisCar;
    public SpriteRenderer SR;

#region Public Methods


    /// <summary>
    /// Loads the path of road child nextRoad and destroys the path of the road just finished. With
    /// three roads, calls load children 0, 1 and 2, and a fourth call stops the car. The first
    /// section starts from the car's current position and rotation. m_list[0] needs a non-empty
    /// list, and if the road has no path controller m_list stays empty, so MoveTarget returns early
    /// every step.
    /// </summary>
    void chooseNextRoad() {
        if (nextRoad >= Roads.childCount) {
            m_running = false;
            return;

        }



        previousPosition = transform.position;
        m_pathController = Roads.GetChild(nextRoad).GetComponent<PathPoints>().m_pathController;
        
        if (nextRoad != 0) {
            Roads.GetChild(nextRoad - 1).GetComponent<PathPoints>().DestroyTheFollowPath();
        } 
        nextRoad++;
        
        m_list.Clear();

        if (m_pathController != null)
        {
            m_list = m_pathController.GetBerzierPoints(m_pathController.segmentsForCurve);
            m_time = 0;
            m_lastStartPoint = transform.position;
            m_lastStartRotation = transform.rotation;
            m_currentDistance = Vector3.Distance(m_lastStartPoint, m_list[0]);

            startTime = Time.time;
            m_currentNode = 0;
        }



    }

    /// <summary>
    /// Caches the transform in thisCar for MoveTarget, which runs every physics step.
    /// </summary>
    private void Awake() {
        Application.targetFrameRate = 60;
        thisCar = transform;
    }
    /// <summary>
    /// The player car starts with its lights off and loads road 0. Other cars use the
    /// m_pathController set on the component and only move once Run sets m_running. physicBody is
    /// fetched here, before any FixedUpdate can call MoveTarget.
    /// </summary>
    private void Start()
    {

        if (Character) {
            turnOfflight();
        }
        if (Character) {
            chooseNextRoad();
            
        } else {



            previousPosition = transform.position;

            if (m_pathController != null) {
                m_list = m_pathController.GetBerzierPoints(m_pathController.segmentsForCurve);
                m_time = 0;
                m_lastStartPoint = transform.position;
                m_lastStartRotation = transform.rotation;
                m_currentDistance = Vector3.Distance(m_lastStartPoint, m_list[0]);

                startTime = Time.time;
            }


        }

        physicBody = GetComponent<Rigidbody2D>();

    }


    /// <summary>
    /// Turns the lights on and parents two skid trails at the rear wheel offsets. skidForPickUp
    /// stops a second pair from spawning until a touch comes outside the pickup zone.
    /// </summary>
    private void PickUpActivity() {
        turnONlight();


        if (!skidSpwned && !skidForPickUp) {
            leftSkidMark = Instantiate(SkidMark);
            leftSkidMark.GetComponent<TrailRenderer>().colorGradient = SkidMarkColor;
            leftSkidMark.transform.SetParent(transform);
            leftSkidMark.transform.localPosition = new Vector3(-0.3f, -0.9f, 0);



            RightSkidMark = Instantiate(SkidMark);
            RightSkidMark.GetComponent<TrailRenderer>().colorGradient = SkidMarkColor;
            RightSkidMark.transform.SetParent(transform);
            RightSkidMark.transform.localPosition = new Vector3(0.3f, -0.9f, 0);


            


            skidSpwned = true;
            skidForPickUp = true;
        }

    }

    /// <summary>
    /// Halts the car and detaches the trails so they stay where they were drawn. On a drop with the
    /// man on board, he walks to the drop point and dropAction clears. A man not yet picked up
    /// walks instead, even if dropAction is set. currentManIndex must be a valid index into
    /// MenToPickUpList.
    /// </summary>
    private void StopActivity() {
        turnONlight();
        m_speed = 0;
        if (leftSkidMark) {
            leftSkidMark.transform.SetParent(null);
        }
        if (RightSkidMark) {
            RightSkidMark.transform.SetParent(null);
        }



        skidSpwned = false;


        if (dropAction && MenToPickUpList[currentManIndex].PickedByCar) {


            MenToPickUpList[currentManIndex].walkTowardsDropPoint();




            dropAction = false;
        }
        else if(!MenToPickUpList[currentManIndex].PickedByCar) {

            MenToPickUpList[currentManIndex].walk();
        }


    }



    private void FixedUpdate()
    {

        // Shows the pickup panel once, after the running player car has covered 3 units.
        // DontShowLocation latches it.
        if (DontShowLocation == false && m_running && DistanceTraveled >= 3 && Character ) {

            DontShowLocation = true;
            GameCanvasControl.Instance.showPickUpPanel(0);
 

        }



        if (Character) {
            // Plays the speed-up sound only while the player is pressing and driving freely above
            // minimum speed before the game ends. Every other state plays the slow-down sound.
            if (TouchDetected && !stopAction && !pickUpAction && m_speed > m_MinSpeed && !GameOver && !LevelComplete) {
                AudioManager.Instance.OnCarSpeedUp();
            }
            else {
                AudioManager.Instance.OnCarSpeedDown();
            }
        }


        if (Character && !LevelComplete) {



            // Acceleration is linear and capped. With accelarateRate 10 and a 0.02 s fixed step,
            // speed rises by 0.2 per step, so going from 2 to 20 takes 1.8 s.
            if (TouchDetected && !stopAction) {
                turnOfflight();
                if (!cityPanelShown) {
                    cityPanelShown = true;
                    GameCanvasControl.Instance.HideCityPanel();
                }
                m_speed += accelarateRate * Time.deltaTime;
                if (m_speed >= m_MaxSpeed) {
                    m_speed = m_MaxSpeed;
                }

                if (leftSkidMark) {
                    leftSkidMark.transform.SetParent(null);
                }
                if (RightSkidMark) {
                    RightSkidMark.transform.SetParent(null);
                }



                

                skidSpwned = false;






                if (!pickUpAction) {
                    skidForPickUp = false;
                }
            }
            else if (m_speed != 0) {

                if(!LevelComplete)
                turnONlight();


                // Braking grows with speed. With decclerateRate 2, the car loses 60 per second at
                // speed 20 (1.2 per step) and 30 per second at speed 5.
                float deceleration = 20 + decclerateRate * m_speed;
                m_speed -= deceleration * Time.deltaTime; //Deceleration 



                // Trails appear only when braking starts at speed 5 or more, so slowing near the
                // minimum leaves no marks.
                if (!skidSpwned && m_speed>=5) {
                    leftSkidMark = Instantiate(SkidMark);
                    leftSkidMark.GetComponent<TrailRenderer>().colorGradient = SkidMarkColor;
                    leftSkidMark.transform.SetParent(transform);
                    leftSkidMark.transform.localPosition = new Vector3(-0.3f, -0.9f, 0);



                    RightSkidMark = Instantiate(SkidMark);
                    RightSkidMark.GetComponent<TrailRenderer>().colorGradient = SkidMarkColor;
                    RightSkidMark.transform.SetParent(transform);
                    RightSkidMark.transform.localPosition = new Vector3(0.3f, -0.9f, 0);

                    skidSpwned = true;
                }




                // Without touch the player car coasts at m_MinSpeed rather than stopping. Only
                // StopActivity brings it to 0.
                if (m_speed <= m_MinSpeed) {
                    if (leftSkidMark) {
                        leftSkidMark.transform.SetParent(null);
                    }
                    if (RightSkidMark) {
                        RightSkidMark.transform.SetParent(null);
                    }
                    m_speed = m_MinSpeed;
                    skidSpwned = false;
                }




            }






        }
        else if (Character && LevelComplete) {

            // After the finish, speed is only capped at 3 and is never raised again.
            if(m_speed >= 3) {
                m_speed = 3;
            }
        } else {
            m_speed = EnemyCarSpeed;
            
        }

        
        MoveTarget();



    }

    /// <summary>
    /// Adds the distance moved since the last call before any early return, so motion while stopped
    /// or waiting also counts.
    /// </summary>
    private void MoveTarget()
    {


        DistanceTraveled += Vector3.Distance(thisCar.position, previousPosition);
        previousPosition = transform.position;

        if (Time.time < (startTime + waitTime) && waitTime != 0) return;
        if (!m_running) return;
        if (m_list == null || m_list.Count == 0) return;
        //Calculate the time with global speed
        m_time = Mathf.Clamp01((Time.deltaTime * m_speed) / m_currentDistance + m_time);

        if (m_time == 1) //At the end of one section of road
        {
            m_time = 0;
            // Each section starts from the car's actual position and rotation rather than the
            // previous list point, so the lerp and the distance below never jump; after a snap to a
            // control point it starts from that point.
            m_lastStartPoint = thisCar.position;
            m_lastStartRotation = thisCar.rotation;
            // Stops the walker once it finishes the section of the node that was chosen by hand.
            if (manualNextNode == m_currentNode && manualMoveNode)
            {
                manualMoveNode = false;
                Stop();
            }


            // Every segmentsForCurve list points map to one control point. With 10 segments, node
            // 20 gives control point 2, and in-between nodes keep the last value. A value of 0
            // would throw on the integer modulo.
            if (m_currentNode % m_pathController.segmentsForCurve == 0) //changed to calc real node
                actualRealNode = m_currentNode / m_pathController.segmentsForCurve;


            // On a looping path the last list point counts as control point 0.
            if ((m_list.Count - 1 == m_currentNode) && m_pathController.loop)
                actualRealNode = 0;

            waitTime = 0;




            // Raises OnChangeNode once per new control point, then snaps the body onto that point
            // and restarts the lerp from it.
            if (actualRealNode != tmpRealNode) {



                Transform point = m_pathController.points[actualRealNode];
                if (point != null) {
                    if (OnChangeNode != null)
                        OnChangeNode(actualRealNode, point);

                    tmpRealNode = actualRealNode;
                    physicBody.MovePosition(new Vector2(point.position.x, point.position.y));
                    m_lastStartPoint = point.position;
                    
                }


            }


            // Past the end of the list, the player car loads the next road, which resets the node
            // and start point, while other cars stop. The return skips moving on this step.
            m_currentNode++;
            if (m_currentNode > (m_list.Count - 1) || m_currentNode < 0)
            {
                if (Character) {
                    chooseNextRoad();
                }
                else {
                    m_running = false;
                }
                return;
            }

            if (m_constantGlobalSpeed)
                m_currentDistance = Vector3.Distance(m_lastStartPoint, m_list[m_currentNode]);
        }


        // Vector2.Angle gives an unsigned 0–180 angle from up. A positive z rotation turns left,
        // so the angle is made negative when the target lies to the right: a target straight to
        // the right gives 90, which becomes -90. The rotation blends from the section's start
        // rotation by m_time, so the turn ends with the section.
        if (!m_keepRotation)
        {
            Vector3 heading = (m_list[m_currentNode] - thisCar.position);          
            var dirn = heading.normalized;
            var angle = Vector2.Angle(dirn, Vector2.up);

            if (transform.position.x < m_list[m_currentNode].x) {
                angle *= -1;
            }


            Quaternion nextRotation = new Quaternion();
            nextRotation.eulerAngles = new Vector3(0, 0, angle);
            transform.rotation = Quaternion.Lerp(m_lastStartRotation, nextRotation, m_time);

        }


        // Moves the body by physics to the point m_time of the way along the section, dropping z.
        physicBody.MovePosition(Vector2.Lerp(new Vector2(m_lastStartPoint.x, m_lastStartPoint.y), new Vector2(m_list[m_currentNode].x, m_list[m_currentNode].y), m_time));

    }

    public delegate void ChangeNode(int node, Transform pointTransform);

    /// <summary>
    /// Returns the control-point index, not the index into m_list.
    /// </summary>
    public int CurrentNode
    {
        get
        {
            return actualRealNode;
        }
    }

    public void Run()
    {
        m_running = true;

    }

    public void Stop()
    {
        m_running = false;

    }

#endregion
    /// <summary>
    /// Handles a crash only for the player car, only once (GameOver latches it) and not in
    /// ContinueState. The failure event, haptics, sound and a 0.75 s expanding, fading circle at
    /// the contact point happen only if the car was running. The UI, stopping and camera release
    /// happen in every case.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {

        if (Character) {
            if (collision.gameObject.CompareTag("EnemyCar") && !ContinueState  && !GameOver) {
                Debug.Log("EnemyCar");
                TimerManager.Instance.IncreaseTime();
                GameOver = true;
                GameCanvasControl.Instance.HidePickUpPanel(0);
                if (lastLocationPopUp) {
                    lastLocationPopUp.SetActive(false);
                }

                Vector3 position = collision.GetContact(0).point;
                

                if (m_running) {

                    if (SDKManager.Instance) {
                        SDKManager.Instance.levelFailedEvent(PlayerPrefs.GetInt("CurrentLevel"));
                    }






                    if (SettingsPanelControl.Instance.VibrationOn) {
                        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                    }
                    AudioManager.Instance.playSFX("CarCrash",.5f);
                    GameObject circle = new GameObject("CollisionCircle");
                    SpriteRenderer Sr = circle.AddComponent<SpriteRenderer>();
                    Sr.sprite = collisoinSprite;
                    Sr.sortingOrder = 7;
                    circle.transform.localScale = Vector3.zero;
                    circle.transform.position = position;
                    circle.transform.DOScale(1, 0.75f);
                    Sr.DOFade(0f, 0.75f);
                }

                GameCanvasControl.Instance.CarDieOrFinishActivity();
                m_running = false;
                Camera.main.GetComponent<Cam>().followCamera = false;

                AudioManager.Instance.BGMusicActivity();

            }
        }
    }



    /// <summary>
    /// Spawns a money particle at the car, adds the cash to the UI, and floats a "+cash" label up 1
    /// unit from moneytransform over 0.5 s. After that tween, the label waits 1 s, then shrinks and
    /// fades, and is destroyed when the fade ends.
    /// </summary>
    public void GiveMoney(Vector3 moneytransform,int cash) {

        AudioManager.Instance.playSFX("Money", 0.25f);

        GameObject money = Instantiate(MoneyParticle);
        money.transform.position = transform.position;
        GameCanvasControl.Instance.updateCashAmount(cash);

        TextMeshPro newCashtext = Instantiate(CashText);
        newCashtext.text ="+"+cash.ToString();
        newCashtext.transform.position = moneytransform;
        newCashtext.transform.DOMoveY(newCashtext.transform.position.y + 1, .5f);
        
        newCashtext.transform.DOScale(Vector3.one, .5f).OnComplete(delegate { 
            
            newCashtext.transform.DOScale(Vector3.zero, 1f).SetDelay(1);

            newCashtext.DOFade(0, .25f).SetDelay(1).OnComplete(()=> Destroy(newCashtext.gameObject));
        });


        if (SettingsPanelControl.Instance.VibrationOn) {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }


    }



    public void turnOfflight() {
        SR.sprite = LightOffSprite;      
        CarLightShadow.SetActive(false);


    }




    /// <summary>
    /// Does nothing once the level is complete, so a finished car does not switch its lights back
    /// on.
    /// </summary>
    public void turnONlight() {
        if (LevelComplete)
            return;

        SR.sprite = LightOnSprite;
        CarLightShadow.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D collision) {






        // Only the player car finishes. The normal-location counter steps on by one and wraps to 0
        // at the length of NormalMonumentName, so with three names it goes 0, 1, 2, 0.
        if (collision.gameObject.CompareTag("Finish") && Character) {
            Debug.Log("结束");
            TimerManager.Instance.IncreaseTime();
            AudioManager.Instance.playSFX("Finish", 0.5f);
            var CurrentLocationObj= GameObject.FindGameObjectWithTag("LastDestination");
            if (CurrentLocationObj && CurrentLocationObj.GetComponent<LastDestinationControl>().FinalorNormal == 0) {
                //if there is  normal location activate the location counter
              int CurrentLocatonIndex =  PlayerPrefs.GetInt("NormalLocationCount") + 1;
                //if index exeeds the length of the location set index 0
                if (CurrentLocatonIndex >= CurrentLocationObj.GetComponent<LastDestinationControl>().NormalMonumentName.Length) { CurrentLocatonIndex = 0; }
                PlayerPrefs.SetInt("NormalLocationCount", CurrentLocatonIndex);
            }

            ProgresBarControl.Instance.startEndControl(false);
            Camera.main.GetComponent<Cam>().followCamera = false;



            // The LevelComplete latch keeps CurrentLevel and the complete event from counting
            // twice. The UI call and the toggle below still run on every Finish entry.
            if (!LevelComplete) {


                if (SDKManager.Instance) {
                    SDKManager.Instance.levelCompleteEvent(PlayerPrefs.GetInt("CurrentLevel"));
                }


                LevelComplete = true;

                PlayerPrefs.SetInt("CurrentLevel",PlayerPrefs.GetInt("CurrentLevel") + 1);
                if (SettingsPanelControl.Instance.VibrationOn) {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                }
                AudioManager.Instance.BGMusicActivity();
            }





            GameCanvasControl.Instance.CarDieOrFinishActivity();



            // Flips NewYorkShown between 0 and 1. A key never set reads as 0 and becomes 1.
            if (GameCanvasControl.Instance.cityInfoIndex == 0) {

                if (PlayerPrefs.GetInt("NewYorkShown") == 1) {
                    PlayerPrefs.SetInt("NewYorkShown", 0);
                }
                else {
                    PlayerPrefs.SetInt("NewYorkShown", 1);
                }
            }




        }
        



        // Unlike Finish, this check does not test Character. Disabling the trigger's collider
        // makes it fire once.
        if (collision.gameObject.CompareTag("Start")) {
            Debug.Log("开始");


            collision.GetComponent<BoxCollider2D>().enabled = false;

            if (SettingsPanelControl.Instance.VibrationOn) {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            }

            if (SDKManager.Instance) {
                SDKManager.Instance.levelStartEvent(PlayerPrefs.GetInt("CurrentLevel"));
            }

            Camera.main.GetComponent<Cam>().StartFollowCamera();
            ProgresBarControl.Instance.startEndControl(true);
        }


        // Each pickup or drop zone disables its collider so it fires once. On a pickup, traffic
        // spawns for segment MenDropped + 1 and, once menPicked is at least 1, stops for segment
        // MenDropped - 1.
        if (collision.gameObject.CompareTag("PickUp") || collision.gameObject.CompareTag("Drop")) {
            if (!GameOver) {
                Debug.Log("PickUp || Drop");
                pickUpAction = true;
                collision.gameObject.GetComponent<BoxCollider2D>().enabled = false;


                if (collision.gameObject.CompareTag("Drop")) {
                    dropAction = true;
                }
                else {
                    Roads.GetComponent<GenerateRoad>().SpawnCarForSegment(MenDropped + 1);


                    if (menPicked -1 >=0) {
                        Roads.GetComponent<GenerateRoad>().StopSpawnCarForSegment(MenDropped - 1);
                    }
                }

                PickUpActivity();
            }
        }


        // The sound depends on dropAction, which StopActivity then clears after a completed drop.
        if (collision.gameObject.CompareTag("Stop") && !GameOver) {
            Debug.Log("Stop");
            if (!dropAction) {
                AudioManager.Instance.playSFX("PickUp", 0.5f);
            } else {
                AudioManager.Instance.playSFX("DropOff", 0.25f);
            }


            stopAction = true;
            collision.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StopActivity();

        }
    }
}
