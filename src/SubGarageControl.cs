/*
 * Drives one group of garage car buttons (normal, video or legendary, chosen by the flags) from
 * unlock and selection state stored in PlayerPrefs. RepresentButtonForFirstTime must run first. It
 * gives each button a car id, sets the button's back-references and fills UnlockedCar and
 * LockedCar. UnlockCar handles taps by writing the CarType and CarId selection keys and then
 * calling Garage.represetAllTheButtons. RepresentAllButtons re-reads the keys for buttons that
 * already have ids. UnlockRandomCar starts a coroutine that flashes locked buttons and then
 * unlocks, selects and charges for one of them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubGarageControl : MonoBehaviour
{
    /// <summary>
    /// Half-open id range: buttons get car ids IndexMin through IndexMax - 1 in order, so
    /// CarButtons and the sprite arrays need at least IndexMax - IndexMin entries.
    /// </summary>
    public int IndexMin, IndexMax;
    public ButtonControl[] CarButtons;
    /// <summary>
    /// Each flag is checked in its own block, so more than one set flag would apply several rule
    /// sets to the same buttons.
    /// </summary>
    public bool Normal, Video, Legendary;
    public Sprite[] CarSprites;
    public Sprite[] CarShadowSprites;

    /// <summary>
    /// Both lists hold button indexes (m), not car ids, and RepresentButtonForFirstTime appends to
    /// them without clearing, so a second call would add duplicate entries.
    /// </summary>
    public List<int> UnlockedCar;//未锁定的车的列表
    public List<int> LockedCar;//锁定的车的列表
    public GarageControl Garage;//车库面板脚本

    public SelectedCarPanelControl SCPC;
    public GameObject VIPPanel;

    /// <summary>
    /// 第一次绘制车辆按钮
    /// </summary>
    public void RepresentButtonForFirstTime()
    {
        /*----将需要解锁还是已购买，选中等状态传递给车辆按钮，初始化所有的车的UI信息----*/
        int m = 0;
        // m walks the buttons from 0 while i walks the car ids; with IndexMin 3, button 0 gets car
        // 3 and button 1 gets car 4.
        for (int i = IndexMin; i < IndexMax; i++)
        {
            CarButtons[m].CarId = i;
            CarButtons[m].SCPC = SCPC;
            CarButtons[m].SGC = this;
            //初始化所有的车的UI信息(背景阴影，车辆姓名，属性等)
            if (!Legendary)
            {
                // Legendary buttons take no sprites from these arrays.
                CarButtons[m].CarSprite = CarSprites[m];
                CarButtons[m].CarShadowSprite = CarShadowSprites[m];
            }

            //获取所有车辆的锁定状态
            if (Normal)
            {
                // Car 0 counts as unlocked even with no stored key. Car 1 is the instant-trial
                // button and goes into neither list, so the random unlock can never pick it.
                if (PlayerPrefs.GetInt("NormalCar" + i) == 1 || i == 0)
                {
                    CarButtons[m].isUnlocked = true;
                    if (i != 1)
                    {
                        UnlockedCar.Add(m);
                    }
                    // A button is marked selected only when both the stored category and the
                    // stored id match.
                    if (PlayerPrefs.GetString("CarType") == "NormalCar" && PlayerPrefs.GetInt("CarId") == i)
                        CarButtons[m].isSelected = true;
                }
                else if (i != 1)
                {
                    LockedCar.Add(m);
                }
                if (i == 1)
                {
                    CarButtons[m].isInstaButton = true;
                }
            }
            if (Video)
            {
                if (PlayerPrefs.GetInt("VideoCar" + i) == 1)
                {
                    CarButtons[m].isUnlocked = true;
                    if (PlayerPrefs.GetString("CarType") == "VideoCar" && PlayerPrefs.GetInt("CarId") == i)
                        CarButtons[m].isSelected = true;
                }
                else
                {
                    // An unset counter reads 0 and is saved as 1, so a video car seen for the
                    // first time starts with a remaining count of 1.
                    if (PlayerPrefs.GetInt("VideoRemained" + i) == 0)
                    {
                        PlayerPrefs.SetInt("VideoRemained" + i, 1);
                        CarButtons[m].NumberOfVideoRemained = PlayerPrefs.GetInt("VideoRemained" + i);
                    }
                    else
                    {
                        CarButtons[m].NumberOfVideoRemained = PlayerPrefs.GetInt("VideoRemained" + i);
                    }
                }
                CarButtons[m].isVideoButton = true;
            }
            if (Legendary)
            {

                // Legendary cars are unlocked together by the single VIP key, not one key per car.
                if (PlayerPrefs.GetInt("VIP") == 1)
                {
                    CarButtons[m].isUnlocked = true;
                    if (PlayerPrefs.GetString("CarType") == "VIPCar" && PlayerPrefs.GetInt("CarId") == i)
                        CarButtons[m].isSelected = true;

                }
                else
                {
                    CarButtons[m].isUnlocked = false;
                    CarButtons[m].isSelected = false;
                }
                CarButtons[m].isVIPButton = true;


            }
            //设定车辆按钮的样式
            CarButtons[m].RepresentButton();
            m++;
        }
    }

    /// <summary>
    /// 解锁车辆按钮被点击，1 selected 2 locked video lockedNormal提醒需要弹出VIP面板
    /// </summary>
    /// <param name="CarId">点击解锁的车辆ID</param>
    /// <param name="instaCar">是否是体验机会的车辆</param>
    public void UnlockCar(int CarId, bool instaCar)
    {
        /*
         * 1）Normal的车已经解锁，则选中车辆------PlayerPrefs.GetInt("NormalCar" + CarId) == 1
         * 2）Normal的车还未解锁，但第二辆车体验机会仍在，则解锁车辆------else if (instaCar)
         */
        if (Normal)
        {
            // An already unlocked car only has its selection keys rewritten. A locked car is
            // unlocked only when instaCar is true, and otherwise the tap does nothing here.
            if (PlayerPrefs.GetInt("NormalCar" + CarId) == 1)
            {
                /*选中普通车辆*/
                PlayerPrefs.SetString("CarType", "NormalCar");
                PlayerPrefs.SetInt("CarId", CarId);
                Garage.represetAllTheButtons();//绘制所有的汽车按钮
            }
            else if (instaCar)
            {
                /*解锁普通车辆*/
                Debug.Log("解锁第二辆");
                // Unlock and selection are saved first. The tween below scales to the current x
                // scale, so with uniform scale it only acts as a half-second wait before the
                // redraw and the unlock animation.
                PlayerPrefs.SetInt("NormalCar" + CarId, 1);
                PlayerPrefs.SetString("CarType", "NormalCar");
                PlayerPrefs.SetInt("CarId", CarId);
                /*解锁动画。绘制表现所有按钮，完成按钮解锁动画*/
                transform.DOScale(transform.localScale.x, .5f).OnComplete(() =>
                {
                    Garage.represetAllTheButtons();
                    CarButtons[CarId].PlayUnlockAnimation();//播放解锁动画
                });

            }
        }

        if (Video)
        {
            // Unlocked video cars are just selected. Locked ones are handed to
            // GarageControl.Instance only while a rewarded ad is available, and nothing happens
            // otherwise.
            if (PlayerPrefs.GetInt("VideoCar" + CarId) == 1)//视频解锁
            {
                /*选中视频车*/
                PlayerPrefs.SetString("CarType", "VideoCar");
                PlayerPrefs.SetInt("CarId", CarId);
                Garage.represetAllTheButtons();
            }
            else if (AdController.Instance.isRewardedAvailable())
            {
                /*解锁视频车*/
                Debug.Log("观看视频解锁车" + CarId);
                GarageControl.Instance.OnReceivedCarReward(CarId);

            }
        }

        if (Legendary)
        {
            // Without VIP any tap opens the VIP panel; with VIP the tapped car becomes selected.
            if (PlayerPrefs.GetInt("VIP") == 0)
            {
                VIPPanel.SetActive(true);//开启VIP面板
            }
            else
            {

                //解锁VIP车
                PlayerPrefs.SetString("CarType", "VIPCar");
                PlayerPrefs.SetInt("CarId", CarId);
                Garage.represetAllTheButtons();
            }
        }
    }

    /// <summary>
    /// 绘制所有的车辆按钮(根据购买状态等设置车辆按钮状态
    /// </summary>
    public void RepresentAllButtons()
    {
        // Normal and Video buttons can only gain isUnlocked here, while Legendary recomputes it
        // both ways from the VIP key. Selection is recomputed both ways for every category.
        for (int i = 0; i < CarButtons.Length; i++)
        {
            if (Normal)
            {
                if (PlayerPrefs.GetInt("NormalCar" + CarButtons[i].CarId) == 1)
                {
                    CarButtons[i].isUnlocked = true;
                }
                if (PlayerPrefs.GetString("CarType") == "NormalCar" && PlayerPrefs.GetInt("CarId") == CarButtons[i].CarId)
                    CarButtons[i].isSelected = true;
                else
                    CarButtons[i].isSelected = false;
            }
            if (Video)
            {
                if (PlayerPrefs.GetInt("VideoCar" + CarButtons[i].CarId) == 1)
                {
                    CarButtons[i].isUnlocked = true;
                }
                else
                {
                    // Locked video buttons refresh their remaining count from the key, which reads
                    // 0 if it was never stored.
                    CarButtons[i].NumberOfVideoRemained = PlayerPrefs.GetInt("VideoRemained" + (CarButtons[i].CarId));
                }


                if (PlayerPrefs.GetString("CarType") == "VideoCar" && PlayerPrefs.GetInt("CarId") == CarButtons[i].CarId)
                    CarButtons[i].isSelected = true;
                else
                    CarButtons[i].isSelected = false;
            }
            if (Legendary)
            {
                if (PlayerPrefs.GetInt("VIP") == 1)
                {
                    CarButtons[i].isUnlocked = true;
                    if (PlayerPrefs.GetString("CarType") == "VIPCar" && PlayerPrefs.GetInt("CarId") == CarButtons[i].CarId)
                        CarButtons[i].isSelected = true;
                    else
                        CarButtons[i].isSelected = false;


                }
                else
                {
                    CarButtons[i].isUnlocked = false;
                    CarButtons[i].isSelected = false;
                }
                CarButtons[i].isVIPButton = true;
            }
            CarButtons[i].RepresentButton();
        }
    }




    //随机解锁车辆
    public void UnlockRandomCar()
    {
        StartCoroutine(SelectedCarAnimation());//启动车辆随机动画
    }


    IEnumerator SelectedCarAnimation()
    {
        float waitTime = .1f;//车辆切换动画等效时间
        int numberOfLockedCar = LockedCar.Count;
        // The flash count is five per locked car, capped at 20: 3 locked cars give 15 flashes, and
        // 5 locked cars give 20.
        int numberOfIteration = 5 * numberOfLockedCar;//总的迭代次数
        if (numberOfIteration >= 20)
        {
            //最多迭代20次
            numberOfIteration = 20;
        }
        List<int> lockedCarRef = new List<int>(LockedCar);
        // LockedCar must not be empty, because Random.Range(0, 0) returns 0 and that index would
        // be out of range.
        int nextAnimationCar = lockedCarRef[Random.Range(0, lockedCarRef.Count)];

        // With exactly one locked car the flashing is skipped and that car is unlocked at once.
        if (numberOfLockedCar != 1)
        {
            /*默认迭代次数内，车辆按照锁定的车辆在列表中的位置不依次播放车辆动画*/
            for (int i = 0; i < numberOfIteration; i++)
            {
                CarButtons[nextAnimationCar].PlaySlectionAnimation();//播放选中动画
                yield return new WaitForSeconds(waitTime);
                // The candidate list is rebuilt without the current car, so two flashes in a row
                // never land on the same button.
                lockedCarRef.Clear();
                for (int j = 0; j < LockedCar.Count; j++)
                {
                    if (LockedCar[j] != nextAnimationCar)
                    {
                        lockedCarRef.Add(LockedCar[j]);
                    }
                }
                // The pick made after the final flash is the car that gets unlocked.
                nextAnimationCar = lockedCarRef[Random.Range(0, lockedCarRef.Count)];
                // Each step waits 0.01 s longer than the last; 15 steps take 0.1 × 15 + 0.01 × (0
                // + … + 14) = 2.55 s.
                waitTime = waitTime + .01f;

            }
        }

        // Removing the entry keeps later random unlocks from choosing it again. The PlayerPrefs
        // keys use the button's car id, not the list value.
        LockedCar.Remove(nextAnimationCar);
        /*解锁动画播放完成*/
        PlayerPrefs.SetInt("NormalCar" + CarButtons[nextAnimationCar].CarId, 1);//车辆解锁后，数据状态重置
        PlayerPrefs.SetString("CarType", "NormalCar");//选中车辆
        PlayerPrefs.SetInt("CarId", CarButtons[nextAnimationCar].CarId);
        Garage.represetAllTheButtons();//绘制所有车辆按钮
        Garage.EndOfCharacterUlock();//解锁完毕后，关闭解锁按钮，并且设置下一次可查看的时间，车辆解锁时间
        Debug.Log("随机解锁结束");
        // 1000 is taken from the stored Cash after the unlock has been saved.
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - 1000);//解锁车辆需要消耗一千个游戏币
        CarButtons[nextAnimationCar].PlayUnlockAnimation();//播放车辆解锁动画
        // The home panel is refreshed only when its instance exists.
        if (HomePanelControl.Instance)
        {
            HomePanelControl.Instance.CheckForButtonState();
        }
    }

}
