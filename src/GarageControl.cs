/*
 * Runs a horizontally scrolling garage screen whose pages are the sub-panels in SubPanels,
 * snapping the ScrollRect to a selected page and keeping the unlock buttons, page indicators and
 * unlock-type banner in step with that page. Awake gives each sub-panel its references to this
 * object, and OnEnable jumps straight to the page holding the saved car. From then on Update eases
 * the scroll position towards SelectedSubPanelNumber whenever no drag is in progress. Each snap
 * step calls ButtonAtivity, which only replays the banner animation when the page category
 * changes. Random unlocks, video rewards and cash rewards lock or refresh this shared state
 * through the public methods.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class GarageControl : MonoBehaviour {
	public static GarageControl Instance;

	public ScrollRect SR;

	public Image[] SubPanels;

	/// <summary>
	/// While true, Update stops easing towards the selected page so a drag can move the view
	/// freely.
	/// </summary>
	public bool dragging = false;

	[HideInInspector]
	public int SelectedSubPanelNumber;

	[HideInInspector]
	public int previousSubPanelNumber;

	public GameObject ScrollIndicators;

	public Color scrollOnColor;
	public Color scrollOffColor;

	public Image UnlockTypePanel;
	public Text UnlockTypeText;

	public Color NormalUnlockColor;
	public Color VideoUnlockColor;
	public Color legendarUnlockColor;

	public Button RandomUnLockButton;
	public Button CashRewardedButton;

	public SelectedCarPanelControl SCPC;

	[HideInInspector]
	public bool startComplete = false;
	[HideInInspector]
	public float savedHorizontalValue;
	/// <summary>
	/// Guards the long-screen layout offsets so they are applied once, even though OnEnable runs on
	/// every activation.
	/// </summary>
	private bool longDeviceSet;
	public RectTransform TopPanel;

	public ParticleSystem MoneyParticle;
	public TextMeshPro MoneyText;

	public bool disableScrolling;
	public GameObject VIPPanel;
	public bool FirstMoveDone = false;
	public Button BackButton;
	void Awake ()
	{
		// make it singlton 
		Instance = this;
		// Every entry in SubPanels must carry a SubGarageControl, because these calls read it
		// without a null check.
		foreach (Image Panel in SubPanels)
		{
			Panel.GetComponent<SubGarageControl> ().Garage = this;
			Panel.GetComponent<SubGarageControl> ().SCPC = SCPC;
			Panel.GetComponent<SubGarageControl>().VIPPanel = VIPPanel;
			Panel.GetComponent<SubGarageControl>().RepresentButtonForFirstTime();
		}
	}


	void OnEnable()
	{
		// OnDisable leaves the scale at 1.25, so each reopening animates a shrink to 1.1 over a
		// quarter second.
		transform.DOScale (1.1f, 0.25f);
		// Walks every loaded object, including inactive children, and swaps two exact English
		// labels for fixed replacement text.
		foreach (GameObject go in FindObjectsOfType (typeof(GameObject)) as  GameObject[])
		{
			Text[] t = go.GetComponentsInChildren<Text> (true);
			for (int i = 0; i < t.Length; i++) {
				Debug.Log (" GarageControl text -------------" + t[i].text);
				if (t [i].text == "UNLOCK\nRANDOM") {
					t [i].text = "随机\n解锁";
				} else if (t [i].text == "GARAGE") {
					t [i].text = "车库";
				}
			}
		}
		// Shrinks the scroll view to 83% and moves the car panel, the unlock-type panel and the
		// top panel down 50 units. It also pulls the two buttons 25 units towards the centre and
		// lowers their starting scale.
		if (DeviceSupport.Instance.longDevice && !longDeviceSet) {
			longDeviceSet = true;
			SR.transform.localScale = 0.83f * Vector3.one;
			RectTransform temp = SCPC.GetComponent<RectTransform> ();
			temp.anchoredPosition = new Vector2 (temp.anchoredPosition.x, temp.anchoredPosition.y - 50);

			temp = UnlockTypePanel.rectTransform;
			temp.anchoredPosition = new Vector2 (temp.anchoredPosition.x, temp.anchoredPosition.y - 50);

			TopPanel.anchoredPosition = new Vector2 (TopPanel.anchoredPosition.x, TopPanel.anchoredPosition.y - 50);

			RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().InitialScale = 0.75f;
			temp = RandomUnLockButton.GetComponent<RectTransform> ();
			temp.anchoredPosition = new Vector2 (temp.anchoredPosition.x+25, temp.anchoredPosition.y);

			CashRewardedButton.GetComponent<RewardedVideoButtonControl> ().InitialScale = 0.75f;
			temp = CashRewardedButton.GetComponent<RectTransform> ();
			temp.anchoredPosition = new Vector2 (temp.anchoredPosition.x-25, temp.anchoredPosition.y);
		}
		// The flag is read here before GetSelectedCarPanelIndex clears it, so a pending flag
		// forces a jump even after the first one.
		if(PlayerPrefs.GetInt("IndicatorForVIP") == 1 || !FirstMoveDone)
		{
			FirstMoveDone = true;
			GotoDirectCurrentSeletedPanel(GetSelectedCarPanelIndex());
		}
	}
	/// <summary>
	/// Finds the page for the saved car. A pending flag gives the last page and is consumed here. A
	/// NormalCar is checked against the id ranges of pages 0 and 1, a VideoCar against page 2, and
	/// a VIPCar gives the last page. Anything unmatched falls back to page 0.
	/// </summary>
	public int GetSelectedCarPanelIndex()
	{
		if(PlayerPrefs.GetInt("IndicatorForVIP") == 1)
		{
			PlayerPrefs.SetInt("IndicatorForVIP",0);
			return SubPanels.Length-1;
		}
		int CarID = PlayerPrefs.GetInt ("CarId");
		string carType = PlayerPrefs.GetString ("CarType");
		if (carType == "NormalCar")
		{
			SubGarageControl temp = SubPanels [0].GetComponent<SubGarageControl> ();
			// IndexMin is inclusive and IndexMax exclusive, so an id equal to IndexMax belongs to
			// the next page.
			if (CarID >= temp.IndexMin && CarID < temp.IndexMax) {
				return 0;
			} 
			else 
			{
				temp = SubPanels [1].GetComponent<SubGarageControl> ();
				if (CarID >= temp.IndexMin && CarID < temp.IndexMax) {
					return 1;
				}
			}
		} else if (carType == "VideoCar") 
		{
			SubGarageControl temp = SubPanels [2].GetComponent<SubGarageControl> ();
			if (CarID >= temp.IndexMin && CarID < temp.IndexMax) {
				return 2;
			}
		} 
		else if (carType == "VIPCar") 
		{
			return (SubPanels.Length-1);
		}
		return 0;

	}
	public void unlockRandomColor()
	{
		// Random unlock only applies to a Normal page. Scrolling, both buttons and the back button
		// stay locked until EndOfCharacterUlock reverses each change.
		if (SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().Normal) {
			Debug.Log ("随机解锁开始"); 
			SR.horizontal = false;
			disableScrolling = true;
			RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().stopClickActivity = true;
			CashRewardedButton.GetComponent<RewardedVideoButtonControl> ().stopClickActivity = true;
			BackButton.interactable = false;
			SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().UnlockRandomCar ();
		}

	}
	public void EndOfCharacterUlock()
	{
		SR.horizontal = true;
		disableScrolling = false;
		RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().stopClickActivity = false;
		CashRewardedButton.GetComponent<RewardedVideoButtonControl> ().stopClickActivity = false;
		BackButton.interactable = true;
	}
	public void OnBackButtonPressed()
	{
		AudioManager.Instance.playSFX ("Button", 0.5f);
		if (HomePanelControl.Instance) {
			HomePanelControl.Instance.CheckForButtonState ();
		}
		this.gameObject.SetActive (false);
	}
	void OnDisable()
	{
		// Sets the starting size for the scale-down tween that OnEnable plays next time.
		transform.localScale = 1.25f *Vector3.one;
	}

	void Update()
	{
		if(!dragging && startComplete)
		{
			LerpToButton ();
		}
	}


	/// <summary>
	/// A small swipe moves one page in the given direction, clamped to the first and last page.
	/// Otherwise the page whose centre is within half a step wins. With 4 panels the step is 1/3,
	/// so a position of 0.5 falls in page 2's band [0.5, 0.833). Positions past the last band
	/// return the last page.
	/// </summary>
	public int GetCurrentSubPanelNumber(bool smallSwipe , int direction)
	{
		
		// Page i sits at i/(Length-1) of the normalized scroll range, so at least two panels are
		// needed.
		float JumpValue = 1f / (SubPanels.Length - 1);

		float CurrentHorizontal = SR.horizontalNormalizedPosition;
		if (CurrentHorizontal <= 0)
			CurrentHorizontal = 0;
		if (CurrentHorizontal >= 1)
			CurrentHorizontal = 1;

		if (smallSwipe) {
			int nextPanel = SelectedSubPanelNumber + direction;
			if (nextPanel >= SubPanels.Length - 1) {
				return SubPanels.Length - 1;
			}
			if (nextPanel <= 0)
				return 0;
			return nextPanel;
		}
		else 
		{
			for (int i = 0; i < SubPanels.Length-1; i++) {
				float min;
				float max;
				if (i == 0) {
					min = 0;
					max = JumpValue/2;
				}
				else
				{
					min = (i * JumpValue) - (JumpValue / 2);
					max = (i * JumpValue) + (JumpValue / 2);
				}
				if (CurrentHorizontal >= min && CurrentHorizontal < max)
				{
					return i;
				}
			}
		}
		return SubPanels.Length-1;
	}
	void GotoDirectCurrentSeletedPanel(int selectedPanelNo)
	{
		SelectedSubPanelNumber = selectedPanelNo;
		float JumpValue = 1f / (SubPanels.Length - 1);
		// With 4 panels page 2 maps to 2/3 ≈ 0.667. The clamp keeps rounding on the last page from
		// passing 1.
		float TargetHorizontal = JumpValue * selectedPanelNo;
		if (TargetHorizontal >= 1)
		{
			TargetHorizontal = 1;
		}
		SR.horizontalNormalizedPosition = TargetHorizontal;
		savedHorizontalValue = TargetHorizontal;
		startComplete = true;
		// On the last page all buttons are redrawn before the unlock controls are refreshed.
		if (selectedPanelNo == (SubPanels.Length - 1))
			represetAllTheButtons ();
		ButtonAtivity ();
	}
	public void ButtonAtivity()
	{
		// Turns every indicator off and lights only the selected one, so child order must match
		// SubPanels order.
		for (int i = 0; i < ScrollIndicators.transform.childCount; i++) {
			ScrollIndicators.transform.GetChild (i).GetComponent<Image> ().color = scrollOffColor;
		}
		ScrollIndicators.transform.GetChild(SelectedSubPanelNumber).GetComponent<Image>().color = scrollOnColor;

		if (SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().Normal) {

			// A Normal page shows both buttons while it still has locked cars, and disables them
			// once none remain.
			if (SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().LockedCar.Count != 0) {
				RandomUnLockButton.gameObject.SetActive (true);
				CashRewardedButton.gameObject.SetActive (true);
			} else {
				RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().DisableTheButton ();
				CashRewardedButton.GetComponent<RewardedVideoButtonControl>().DisableTheButton();
			}


			if(!SubPanels[previousSubPanelNumber].GetComponent<SubGarageControl>().Normal)
			{
				// Fades the banner out and back in over 0.25 s in total while its colour blends.
				// The text is swapped at the midpoint, when it is invisible.
				UnlockTypePanel.DOFade (0, 0.125f).OnComplete (() =>{
					UnlockTypePanel.DOFade (1, 0.125f);
				});
				UnlockTypePanel.DOColor(NormalUnlockColor,0.25f);

				UnlockTypeText.DOFade (0, 0.125f).OnComplete (() =>{			
					UnlockTypeText.text = "现金解锁";
					UnlockTypeText.DOFade (1, 0.125f);
				});
			}
		} else if (SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().Video) {

			// Entering a Video page disables both buttons; the same happens on entering a
			// Legendary page.
			if (!SubPanels [previousSubPanelNumber].GetComponent<SubGarageControl> ().Video) {
				RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().DisableTheButton ();
				CashRewardedButton.GetComponent<RewardedVideoButtonControl>().DisableTheButton();
				UnlockTypePanel.DOFade (0, 0.125f).OnComplete (() =>{
					UnlockTypePanel.DOFade (1, 0.125f);
				});
				UnlockTypePanel.DOColor (VideoUnlockColor, 0.25f);

				UnlockTypeText.DOFade (0, 0.125f).OnComplete (() =>{			
					UnlockTypeText.text = "视频解锁";
					UnlockTypeText.DOFade (1, 0.125f);
				});
			}
		} else if (SubPanels [SelectedSubPanelNumber].GetComponent<SubGarageControl> ().Legendary) {

			if (!SubPanels [previousSubPanelNumber].GetComponent<SubGarageControl> ().Legendary) {
				RandomUnLockButton.GetComponent<RandomUnlockButtonControl> ().DisableTheButton ();
				CashRewardedButton.GetComponent<RewardedVideoButtonControl>().DisableTheButton();
				UnlockTypePanel.DOFade (0, 0.125f).OnComplete (() =>{
					UnlockTypePanel.DOFade (1, 0.125f);
				});
				UnlockTypePanel.DOColor (legendarUnlockColor, 0.25f);

				UnlockTypeText.DOFade (0, 0.125f).OnComplete (() =>{			
					UnlockTypeText.text = "超级跑车";
					UnlockTypeText.DOFade (1, 0.125f);
				});
			}
		}
		// Runs every snapping frame, so this keeps the animations above from restarting each
		// frame.
		previousSubPanelNumber = SelectedSubPanelNumber;
	}

	void LerpToButton()
	{
		float JumpValue = 1f / (SubPanels.Length - 1);
		float TargetHorizontal = JumpValue * SelectedSubPanelNumber;
		if (TargetHorizontal >= 1)
		{
			TargetHorizontal = 1;
		}
		// Moves a share of 10×deltaTime of the remaining gap each frame, about one sixth at 60
		// fps, so the motion slows as it nears the target.
		float tempValue = Mathf.Lerp (SR.horizontalNormalizedPosition,TargetHorizontal,10 * Time.deltaTime);
		SR.horizontalNormalizedPosition = tempValue;
		savedHorizontalValue = tempValue;
		ButtonAtivity ();
	}
	

	/// <summary>
	/// Each reward lowers a per-car counter stored under "VideoRemained" plus the id. For example 2
	/// becomes 1, which only redraws the buttons and gives a light haptic pulse. The reward that
	/// reaches 0 marks the car unlocked, selects it as the saved car and plays its unlock
	/// animation.
	/// </summary>
	public void OnReceivedCarReward(int CarId)
	{
		int CarRemainedCount = PlayerPrefs.GetInt ("VideoRemained" + CarId.ToString ());
		CarRemainedCount--;
		PlayerPrefs.SetInt ("VideoRemained" + CarId.ToString (), CarRemainedCount);
		if (CarRemainedCount == 0) {
		
			PlayerPrefs.SetInt ("VideoCar" + CarId.ToString (), 1);
			PlayerPrefs.SetString ("CarType", "VideoCar");
			PlayerPrefs.SetInt ("CarId", CarId);
			represetAllTheButtons ();
			for (int i = 0; i < SubPanels.Length; i++) {
				if (SubPanels [i].GetComponent<SubGarageControl> ().Video) {
					for (int j = 0; j < SubPanels [i].GetComponent<SubGarageControl> ().CarButtons.Length; j++) {
						// Only pages flagged Video are searched, and the search stops at the first
						// button with a matching CarId on each page.
						if (SubPanels [i].GetComponent<SubGarageControl> ().CarButtons [j].CarId == CarId) {
							SubPanels [i].GetComponent<SubGarageControl> ().CarButtons [j].PlayUnlockAnimation ();
							break;
						}
					}
				}
			}
		} else {
			if (SettingsPanelControl.Instance.VibrationOn) {
				iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactLight);
			}
			represetAllTheButtons ();
		}
	}

	public void represetAllTheButtons()
	{
		foreach (Image Panel in SubPanels)
		{
			Panel.GetComponent<SubGarageControl> ().RepresentAllButtons ();
		}
	}
	public void GiveDollar(int amount)
	{
		AudioManager.Instance.playSFX ("RewardedButton", 0.5f);

		if (SettingsPanelControl.Instance.VibrationOn) {
			iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		}
		// Spawns a particle effect and a floating "+amount" label at the cash button. Sorting
		// order 21 is given to the particle renderer.
		GameObject temp = Instantiate (MoneyParticle).gameObject;
		temp.transform.position = CashRewardedButton.transform.position;
		temp.GetComponent<Renderer> ().sortingOrder = 21;
		TextMeshPro newMoneyText =	Instantiate (MoneyText);
		newMoneyText.transform.position = CashRewardedButton.transform.position;
		newMoneyText.text = "+"+amount.ToString();
		// The label fades in over 0.5 s, holds for 0.5 s, fades out over 0.25 s and is then
		// destroyed. Meanwhile it rises 1.25 units with an overshooting ease.
		newMoneyText.DOFade (1, 0.5f).OnComplete (() => {
			newMoneyText.DOFade (0, 0.25f).SetDelay(0.5f).OnComplete (() => {
				Destroy(newMoneyText.gameObject);
			});
		});

		newMoneyText.transform.DOMoveY (newMoneyText.transform.position.y + 1.25f, 0.5f).SetEase(Ease.OutBack);
	}
    void Start()
    {
    
			// ButtonAtivity only rewrites the banner text when the category changes, so the text
			// for the starting page is set here.
			UnlockTypeText.text = "现金解锁";
    }
	
}
