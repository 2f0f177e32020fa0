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
        coroutine = walkCoroutine(Car.transform.position);
        StartCoroutine(coroutine);

        if(!hideCalled)
        {
            hideCalled = true;
        }
    }
    public void walkTowardsDropPoint()
    {
        GetComponent<SpriteRenderer>().DOFade(1f, 0.25f);
        transform.position = Car.transform.position;
        transform.eulerAngles= ManDropPoint.transform.eulerAngles;
        animator.PlayWalkingAnimation();
        walking = true;
        coroutine = walkCoroutine(ManDropPoint.transform.position);
        StartCoroutine(coroutine);
    }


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
                    StopCoroutine(coroutine);
                    PlayDoorOpenSound();
                    Invoke("playDoorCloseSound",0.3f);
                    Car.menPicked++;
                    if(Car.menPicked == Car.MenToPickUpList.Count)
                    {
                        string ss = string.Empty;
                        
                        GameObject asd ;
                        
                        if(LDC.FinalorNormal == 1)
                        {      int countl = GameCanvasControl.Instance.cityInfoIndex;
                                    if(countl == 0 && PlayerPrefs.GetInt("NewYorkShown") == 1)
                                    {
                                        countl = 10;
                                        
                                    }
                                 ss = GameCanvasControl.Instance.lastLocation[countl];
                               
                            
                        }
                        else
                        {
                            ss = LDC.LastLocationString();
                        }
                        
                        if(ss.Length >= 15)
                        {   
                            asd = Instantiate(LastLocationInspireText);
                    
                        }
                        else
                        {
                            asd = Instantiate(InspireText);
                            asd.GetComponent<SpriteChanger>().ChangeSprite();
                     
                        }
                        Car.lastLocationPopUp = asd;
                        
                        asd.transform.position = Car.transform.position;
                        asd.transform.eulerAngles = Car.transform.eulerAngles;
                        asd.transform.SetParent(Car.transform);
                        
                       asd.transform.DOMoveY(asd.transform.position.y -1.25f,0.5f);
                       asd.transform.DOScale(0.95f/Car.transform.localScale.x,0.5f).SetEase(Ease.OutBack);
                         asd.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 9;
                        asd.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().text = ss;
                        asd.transform.DOScale(0,0.5f).SetDelay(1.5f).SetEase(Ease.InBack);
                        Debug.Log("弹框对话----------"+ss);
                    }

                    ProgresBarControl.Instance.ProgressBarActivity(false);
                    PickedByCar = true;
                    walking = false;
                    animator.StopWalkingAnimation();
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

                int getRandom = Random.Range(20, 45);
                int isVip = 1;
                if(PlayerPrefs.GetInt("VIP") == 1)
                {
                    isVip = 2;
                }
                

                GameObject asd = Instantiate(InspireText);
                if(ManDropPoint.GetComponent<IndexControl>().middle)
                {
                    asd.transform.position  = transform.position+ new Vector3(0,0f,0);
                }
                
                else if(ManDropPoint.GetComponent<IndexControl>().right)
                {
                    asd.transform.position  = transform.position+ new Vector3(-0.25f,0f,0);
                }
                else
                {
                    asd.transform.position  = transform.position+ new Vector3(0.25f,0f,0);
                }

           
            
 

                asd.transform.SetParent(transform);

                if(ManDropPoint.middle)
                {
                    asd.transform.DOMoveY(asd.transform.position.y + 2f,0.5f); 
                    moneypos+= new Vector3(0,2.25f,0);
                }
                else
                {
                     asd.transform.DOMoveY(asd.transform.position.y + 1.25f,0.5f); 
                    moneypos+= new Vector3(0,1.25f,0);
                }

               
                asd.transform.DOScale(0.95f/transform.localScale.x,0.5f).SetEase(Ease.OutBack);
                asd.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 9;

                int ran = PlayerPrefs.GetInt("inspireTextIndex");
                string firstDialogue=    GCC.InspirationTexts[ran];
                string refinedSpriteName =    GCC.inspireEmoji[Car.MenDropped-1].ToString();
                if(ran+1 >= GCC.InspirationTexts.Length)
                {
                    PlayerPrefs.SetInt("inspireTextIndex",0);
                    DeviceSupport.Instance.ReshuffleInspireText();
                }
                else
                {
                    PlayerPrefs.SetInt("inspireTextIndex",ran+1);
                }

                string SecondDialoguePart = firstDialogue + " <sprite=" + refinedSpriteName+">";
                


                    asd.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().text = SecondDialoguePart;
                    asd.transform.DOScale(0,0.5f).SetDelay(1.5f).SetEase(Ease.InBack);
                    Debug.Log("弹框对话2----------"+SecondDialoguePart);
                if(Car.menPicked == Car.MenToPickUpList.Count)
                {
                    if(LDC.GetComponent<LastDestinationControl>().FinalorNormal == 1)
                    {
                        LDC.GetComponent<LastDestinationControl>().ActivateFireWorks();
                        isVip = 3;
                    }
                }

                Car.GiveMoney(moneypos,getRandom*isVip);
            }

            if(collision.gameObject.CompareTag("ManDropPoint"))
            {
                animator.StopWalkingAnimation();
                StopCoroutine(coroutine);
                walking = false;
                
            }
        }
    }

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
