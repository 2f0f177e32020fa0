/*
 * Moves one passenger through pickup and drop-off, with PickedByCar deciding which phase a trigger
 * belongs to. walk heads for the car. The car collision counts the pickup, updates the progress
 * bar, fades the figure and restarts the car, and the last pickup also shows a location popup.
 * walkTowardsDropPoint starts the figure from the car toward its drop point. The drop detector
 * pays the fare and shows a popup, and the drop point stops the walk.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManController : MonoBehaviour
{
    public SpriteAnimator animator;
    public float speed = 2f;
    public bool walking;
    public bool PickedByCar;
    public IndexControl ManDropPoint;
    public GameObject InspireText,LastLocationInspireText;

    private bool hideCalled;
    public LastDestinationControl LDC;
    public TargetWalker Car;

    public Sprite popUpManSprite;
    public GameCanvasControl GCC;
    public int Index;

    IEnumerator coroutine;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<SpriteAnimator>();

         
    }
    public void walk()
    {
        animator.PlayWalkingAnimation();
        walking = true;
        // The car position is copied when the call is made, so the figure heads for where the car
        // stood then, not where it moves later.
        coroutine = walkCoroutine(Car.transform.position);
        StartCoroutine(coroutine);

        if(!hideCalled)
        {
            hideCalled = true;
        }
    }
    public void walkTowardsDropPoint()
    {
        // Fades the figure back in, because the pickup faded it to zero alpha. It then starts from
        // the car with the drop point's rotation.
        GetComponent<SpriteRenderer>().DOFade(1f, 0.25f);
        transform.position = Car.transform.position;
        transform.eulerAngles= ManDropPoint.transform.eulerAngles;
        animator.PlayWalkingAnimation();
        walking = true;
        coroutine = walkCoroutine(ManDropPoint.transform.position);
        StartCoroutine(coroutine);
    }


    /// <summary>
    /// Steps toward the destination at speed units per second. MoveTowards never overshoots, so the
    /// figure waits there until a collision clears walking.
    /// </summary>
    IEnumerator walkCoroutine(Vector3 desination)
    {
        while (walking)
        {
            
            
            transform.position = Vector3.MoveTowards(transform.position,desination,speed*Time.deltaTime);
            yield return new WaitForSeconds (Time.deltaTime);
        }

        
    }

    private void PlayDoorOpenSound()
    {
        AudioManager.Instance.playSFX("DoorOpen", 0.5f);
    }
    private void playDoorCloseSound()
    {
        AudioManager.Instance.playSFX("DoorClose", 0.5f);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!PickedByCar)
        {
            if(collision.gameObject.CompareTag("Car"))
            {
                    // Pickup path: the walk stops, the door sounds play 0.3 seconds apart, and the
                    // car's pick count rises before it is compared with the passenger total.
                    StopCoroutine(coroutine);
                    PlayDoorOpenSound();
                    Invoke("playDoorCloseSound",0.3f);
                    Car.menPicked++;
                    if(Car.menPicked == Car.MenToPickUpList.Count)
                    {
                        string lastLocationText = string.Empty;
                        
                        GameObject popUp ;
                        
                        // When LDC.FinalorNormal is 1, the text comes from GameCanvasControl's
                        // lastLocation table. City index 0 is redirected to entry 10 once the
                        // NewYorkShown preference is 1.
                        if(LDC.FinalorNormal == 1)
                        {      int cityIndex = GameCanvasControl.Instance.cityInfoIndex;
                                    if(cityIndex == 0 && PlayerPrefs.GetInt("NewYorkShown") == 1)
                                    {
                                        cityIndex = 10;
                                        
                                    }
                                 lastLocationText = GameCanvasControl.Instance.lastLocation[cityIndex];
                               
                            
                        }
                        else
                        {
                            lastLocationText = LDC.LastLocationString();
                        }
                        
                        // Texts of 15 characters or more use the LastLocationInspireText prefab; a
                        // 14-character text still uses InspireText with its sprite changed.
                        if(lastLocationText.Length >= 15)
                        {   
                            popUp = Instantiate(LastLocationInspireText);
                    
                        }
                        else
                        {
                            popUp = Instantiate(InspireText);
                            popUp.GetComponent<SpriteChanger>().ChangeSprite();
                     
                        }
                        Car.lastLocationPopUp = popUp;
                        
                        popUp.transform.position = Car.transform.position;
                        popUp.transform.eulerAngles = Car.transform.eulerAngles;
                        popUp.transform.SetParent(Car.transform);
                        
                       popUp.transform.DOMoveY(popUp.transform.position.y -1.25f,0.5f);
                       // Dividing by the car's x scale makes the child popup about 0.95 in world
                       // size; with a car scale of 0.5, the local scale becomes 1.9. The later
                       // DOScale shrinks it away after 1.5 seconds.
                       popUp.transform.DOScale(0.95f/Car.transform.localScale.x,0.5f).SetEase(Ease.OutBack);
                         popUp.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 9;
                        popUp.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().text = lastLocationText;
                        popUp.transform.DOScale(0,0.5f).SetDelay(1.5f).SetEase(Ease.InBack);
                        Debug.Log("弹框对话----------"+lastLocationText);
                    }

                    // This call must follow the menPicked increment, because the progress bar
                    // colours cell menPicked minus one.
                    ProgresBarControl.Instance.ProgressBarActivity(false);
                    PickedByCar = true;
                    walking = false;
                    animator.StopWalkingAnimation();
                    // The car resumes at speed 1 only after the figure has finished fading out.
                    GetComponent<SpriteRenderer>().DOFade(0,0.25f).SetDelay(0.1f).OnComplete(()=>
                    {
                        if(SettingsPanelControl.Instance.VibrationOn)
                        {
                            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                        }
                        
                        Car.m_running =true;
                        Car.pickUpAction = false;
                        Car.stopAction = false;
                        Car.m_speed = 1f;
                    });
                
            }
           
        }
        else
        {
             // Drop path: MenDropped rises before the progress bar call, which colours cell
             // MenDropped minus one. The car is then released to drive again with its distance
             // counter reset.
             if(collision.gameObject.CompareTag("ManDropDetector"))
            {
                Car.MenDropped++;
                ProgresBarControl.Instance.ProgressBarActivity(true);
                Car.currentManIndex++;
                Car.m_running =true;
                Car.pickUpAction = false;
                Car.stopAction = false;
                Car.DontShowLocation = false;
                Car.DontShowTexting = false;
                Car.DistanceTraveled = 0;

                Vector3 moneypos = transform.position;

                // Integer Random.Range excludes the upper bound, so the base fare is 20 to 44.
                int fare = Random.Range(20, 45);
                int fareMultiplier = 1;
                if(PlayerPrefs.GetInt("VIP") == 1)
                {
                    fareMultiplier = 2;
                }
                

                GameObject popUp = Instantiate(InspireText);
                // The popup is shifted by the drop point's side: no offset for middle, 0.25 left
                // for right, and 0.25 right otherwise.
                if(ManDropPoint.middle)
                {
                    popUp.transform.position  = transform.position+ new Vector3(0,0f,0);
                }
                
                else if(ManDropPoint.right)
                {
                    popUp.transform.position  = transform.position+ new Vector3(-0.25f,0f,0);
                }
                else
                {
                    popUp.transform.position  = transform.position+ new Vector3(0.25f,0f,0);
                }

           
            
 

                popUp.transform.SetParent(transform);

                if(ManDropPoint.middle)
                {
                    popUp.transform.DOMoveY(popUp.transform.position.y + 2f,0.5f); 
                    // For middle drops the money spawns 0.25 above where the popup ends after its
                    // rise of 2. Otherwise it matches the popup's rise of 1.25.
                    moneypos+= new Vector3(0,2.25f,0);
                }
                else
                {
                     popUp.transform.DOMoveY(popUp.transform.position.y + 1.25f,0.5f); 
                    moneypos+= new Vector3(0,1.25f,0);
                }

               
                popUp.transform.DOScale(0.95f/transform.localScale.x,0.5f).SetEase(Ease.OutBack);
                popUp.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 9;

                // The text index persists in PlayerPrefs and advances once per drop; after the
                // last text it resets to 0 and the texts are reshuffled. With five texts, index 4
                // gives 4 + 1 >= 5 and wraps. The emoji is picked by drop count, so inspireEmoji
                // needs an entry per drop.
                int inspireTextIndex = PlayerPrefs.GetInt("inspireTextIndex");
                string firstDialogue=    GCC.InspirationTexts[inspireTextIndex];
                string refinedSpriteName =    GCC.inspireEmoji[Car.MenDropped-1].ToString();
                if(inspireTextIndex+1 >= GCC.InspirationTexts.Length)
                {
                    PlayerPrefs.SetInt("inspireTextIndex",0);
                    DeviceSupport.Instance.ReshuffleInspireText();
                }
                else
                {
                    PlayerPrefs.SetInt("inspireTextIndex",inspireTextIndex+1);
                }

                string dialogue = firstDialogue + " <sprite=" + refinedSpriteName+">";
                


                    popUp.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().text = dialogue;
                    popUp.transform.DOScale(0,0.5f).SetDelay(1.5f).SetEase(Ease.InBack);
                    Debug.Log("弹框对话2----------"+dialogue);
                if(Car.menPicked == Car.MenToPickUpList.Count)
                {
                    if(LDC.FinalorNormal == 1)
                    {
                        LDC.ActivateFireWorks();
                        // This replaces the VIP multiplier rather than stacking with it: a fare of
                        // 30 pays 90 here with or without VIP.
                        fareMultiplier = 3;
                    }
                }

                Car.GiveMoney(moneypos,fare*fareMultiplier);
            }

            if(collision.gameObject.CompareTag("ManDropPoint"))
            {
                animator.StopWalkingAnimation();
                StopCoroutine(coroutine);
                walking = false;
                
            }
        }
    }

    /// <summary>
    /// Same steps as the fade completion in the pickup path: an optional light haptic, then the car
    /// resumes at speed 1 with its pick-up and stop actions cleared.
    /// </summary>
    void anl()
    {
        if(SettingsPanelControl.Instance.VibrationOn)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
        Car.m_running =true;
        Car.pickUpAction = false;
        Car.stopAction = false;
        Car.m_speed = 1f;
    }
}
