/*
 * Drives the passenger progress bar, with one child cell per passenger, through a static Instance
 * set in Awake. StartProgressBarActivity lays out and resets the cells, ProgressBarActivity
 * colours one cell per pickup or drop, and FadeProgressPanel hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgresBarControl : MonoBehaviour
{
    public GridLayoutGroup gl;
    public TargetWalker Car;
    public static ProgresBarControl Instance;
    public Color idleColor;
    public Color PickUpColor;
    public Color DropColor;

    public Image startLevelIndicator,EndLevelIndicator;

    public Image NumberPanel1,NumberPanel2;

    public RectTransform ProgressPanel;

    private void Awake() 
    {
        Instance = this;    
    }
    public void StartProgressBarActivity()
    {
        // Long devices place the panel lower, at -116, and shrink it to 0.8; others use -66.
        if(DeviceSupport.Instance.longDevice)
        {
            ProgressPanel.DOAnchorPosY(-116,0.25f);
            ProgressPanel.transform.localScale = 0.8f*Vector3.one;
        }
        else
        {
            ProgressPanel.DOAnchorPosY(-66,0.25f);
        }
        int MenCount =  Car.MenToPickUpList.Count;
         gl = GetComponent<GridLayoutGroup>();
        

        // Cell width shrinks as the passenger count grows, from 500 for one to 85 for five; any
        // other count keeps the existing cell size.
        if(MenCount == 1)
        {
            gl.cellSize = new Vector2(500,53);
        }
        if(MenCount == 2)
        {
            gl.cellSize = new Vector2(215,53);
        }
        if(MenCount == 3)
        {
            gl.cellSize = new Vector2(145,53);
        }
        if(MenCount == 4)
        {
            gl.cellSize = new Vector2(108,53);
        }
        if(MenCount == 5)
        {
            gl.cellSize = new Vector2(85,53);
        }
        

        // The panel needs at least MenCount children, each with an Image.
        for(int i = 0;i<MenCount;i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            transform.GetChild(i).GetComponent<Image>().color = idleColor;
        }
    }

    public void startEndControl(bool start)
    {
        if(start)
        {
            startLevelIndicator.color = DropColor;
        }
        else
        {
             EndLevelIndicator.color = DropColor;
        }
    }

        public void ProgressBarActivity(bool dropped)
        {
            
            // Callers increment the counter first, so the cell index is the count minus one: the
            // second pickup colours child 1.
            int TotalPicked = Car.menPicked;
            int TotalDropped = Car.MenDropped;
            if(dropped == false)
            {
                 transform.GetChild(TotalPicked -1).GetComponent<Image>().color =PickUpColor;
            }   
            else 
            {
                 transform.GetChild(TotalDropped -1).GetComponent<Image>().color =DropColor;
            }
            
        }

        public void FadeProgressPanel()
        {
             // Zero-duration fades make the panel, both number panels and their texts, and each
             // child cell transparent.
             GetComponent<Image>().DOFade(0,0f);
             NumberPanel1.DOFade(0,0f);
            NumberPanel1.transform.GetChild(0).GetComponent<Text>().DOFade(0,0f);

             NumberPanel2.DOFade(0,0f);
            NumberPanel2.transform.GetChild(0).GetComponent<Text>().DOFade(0,0f);

            foreach (Transform child in transform)
            {
                child.GetComponent<Image>().DOFade(0,0f);
                
            }
        }




}
