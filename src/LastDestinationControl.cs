/*
 * Sets up the destination at the end of a route: a monument sprite, its name label, and this
 * object's world position. PlaceLastPosition reads the Final tables by the city index from
 * GameCanvasControl, or the Normal tables by the saved NormalLocationCount. It applies only once
 * per instance. LastLocationString and returnPlacementType read the same saved count to pick a
 * passenger line and a placement type. ActivateFireWorks starts a loop that reschedules itself and
 * spawns random firework prefabs around this object every 1.5 seconds.
 */
using UnityEngine;

public class LastDestinationControl : MonoBehaviour
{
    public GameObject Monument;
    public LocationControl LocationName;


    [Header("Final Location Parameters")]
    public Vector3[] monumentPosition = new Vector3[10];
    public Vector3[] locationNamePosition = new Vector3[10];
    public float[] monumentScale = new float[10];
    public Vector3[] locationGap = new Vector3[10];
    public Sprite[] monumentSprite = new Sprite[10];
    /// <summary>
    /// Holds 11 entries so that index 10, which PlaceLastPosition uses when city 0 is shown again,
    /// is covered.
    /// </summary>
    public Vector3[] ParticlePadding = new Vector3[11];
    public GameObject[] MonumentParticle = new GameObject[3];

    [Header("Normal Location Parameters")]
    public Vector3[] NormalMonumentPosition = new Vector3[10];
    public Vector3[] NormalLocationNamePosition = new Vector3[10];
    public float[] NormalMonumentScale = new float[10];
    public Vector3[] NormalLocationGap = new Vector3[10];
    public Sprite[] NormalMonumentSprite = new Sprite[10];
    public string[] NormalMonumentName = new string[10];
    [Tooltip("0 = straight, 1 = left/right")]
    public int[] NormalPlacementType = new int[10];

    /// <summary>
    /// Start replaces this with a fixed list, which LastLocationString indexes by
    /// NormalLocationCount.
    /// </summary>
    public string[] NormalLocatioinGeneralTypes = new string[0];


    [Tooltip("0 = straight, 1 = left/right")]
    public int[] PlacementType = new int[10];
    public Vector3 lastDropPosition;

    /// <summary>
    /// Once set is true, later PlaceLastPosition calls do nothing.
    /// </summary>
    private bool set;

    /// <summary>
    /// The methods take their own parameter with this name, which shadows this field.
    /// </summary>
    public int FinalorNormal; // final = 1, normal = 0
    public int savedCityIndex;

    public TargetWalker Car;


    public string LastLocationString()
    {
        // Counts 0 and 1 return fixed lines. Higher counts look up a location type, for example
        // count 14 gives "家", so one of the text4 lines is returned.
        int normalLocationCount = PlayerPrefs.GetInt("NormalLocationCount");
        if (normalLocationCount == 0)
        {
            return "带我去邮局";
        }
        else if (normalLocationCount == 1)
        {
            return "快点，我上班要迟到了!";
        }
        else
        {
            string text = NormalLocatioinGeneralTypes[normalLocationCount];

            string[] text1 = new string[7] { "带我去办公室", "带我去办公室", "去办公室", "快点，我上班要迟到了!", "快点，我开会要迟到了!", "我们去办公室吧", "带我到办公室来" };

            string[] text2 = new string[7] { "带我去上班", "带我去上班", "带我去上班", "快点，我上班要迟到了!", "快点，我开会要迟到了!", "我们去工作吧", "带我去上班" };

            string[] text3 = new string[6] { "送我去学校", "送我去学校", "送我去学校", "快点，我上学要迟到了!", "我们去上学吧", "带我去学校" };

            string[] text4 = new string[6] { "带我回家", "带我回家", "带我回家", "带我回家", "我们回家吧", "我们回家吧" };

            // Both English and Chinese type names match. An unmatched type falls back to the
            // prefix joined with the type name itself.
            if (text == "Office" || text == "办公室")
            {
                // The integer Random.Range excludes its upper bound, so every entry can be picked.
                // Repeated entries are picked more often.
                return text1[UnityEngine.Random.Range(0, text1.Length)];
            }
            else if (text == "Work" || text == "工作")
            {
                return text2[UnityEngine.Random.Range(0, text2.Length)];
            }
            else if (text == "School" || text == "学校")
            {
                return text3[UnityEngine.Random.Range(0, text3.Length)];
            }
            else if (text == "Home" || text == "家")
            {
                return text4[UnityEngine.Random.Range(0, text4.Length)];
            }
            Debug.Log("对话---------" + text);
            return "带我去" + text;
        }
    }

    public int returnPlacementType(int FinalorNormal, int cityIndex)
    {
        if(FinalorNormal == 1)
        {
            return PlacementType[cityIndex];
        }
        else
        {

            // The normal branch ignores cityIndex and reads the saved count instead.
            return NormalPlacementType[PlayerPrefs.GetInt("NormalLocationCount")];
        }
    }

    public void PlaceLastPosition(Vector3 lastDropPositiion, int FinalorNormal)
    {
        // Without GameCanvasControl nothing happens and set stays false, so a later call can still
        // place the destination.
        if (GameCanvasControl.Instance && !set )
        {
            if (FinalorNormal == 1)
            {
                
                int cityIndex = GameCanvasControl.Instance.cityInfoIndex;
                savedCityIndex = cityIndex;
                // City 0, once NewYorkShown is 1, uses entry 10 instead. savedCityIndex keeps that
                // value for the firework padding.
                if(cityIndex == 0 && PlayerPrefs.GetInt("NewYorkShown") == 1)
                {
                    cityIndex = 10;
                    savedCityIndex = cityIndex;
                }

                Monument.transform.localScale = monumentScale[cityIndex] * Vector3.one;
                Monument.transform.localPosition = monumentPosition[cityIndex];
                Monument.GetComponent<SpriteRenderer>().sprite = monumentSprite[cityIndex];

                // set LocationName

                LocationName.transform.localPosition = locationNamePosition[cityIndex];
                LocationName.setLoationName(GameCanvasControl.Instance.lastLocation[cityIndex]);


               
                // The monument and label are placed in local space, so moving this object to the
                // drop point plus the per-city gap carries them along.
                this.transform.position = lastDropPositiion + locationGap[cityIndex];
                
            }
            else
            {
                
                int NormalCityIndex = PlayerPrefs.GetInt("NormalLocationCount");
                Monument.transform.localScale = NormalMonumentScale[NormalCityIndex] * Vector3.one;
                Monument.transform.localPosition = NormalMonumentPosition[NormalCityIndex];
                Monument.GetComponent<SpriteRenderer>().sprite = NormalMonumentSprite[NormalCityIndex];

                this.transform.position = lastDropPositiion + NormalLocationGap[NormalCityIndex];

                // set LocationName
                LocationName.transform.localPosition = NormalLocationNamePosition[NormalCityIndex];
                LocationName.setLoationName(NormalMonumentName[NormalCityIndex]);
            }

            set = true;
        }   
    }

    public void ActivateFireWorks()
    {
        Invoke("PlayParticelEffect", 0.2f);
    }

    void PlayParticelEffect()
    {
        // The side is a coin flip. With padding x = 2, direction -1 and jitter 0.1, x = -1.9, and
        // y is uniform between 0 and padding y.
        float direction = 1f;
        int random = UnityEngine.Random.Range(0, 2);
        if (random == 0)
        {
            direction = -1f;
        }
        float xCoord = direction * ParticlePadding[savedCityIndex].x + UnityEngine.Random.Range(-0.35f, 0.35f);
        float yCoord = UnityEngine.Random.Range(0, ParticlePadding[savedCityIndex].y);

        var tempPos = this.transform.position + new Vector3(xCoord, yCoord, 0);

        GameObject tempFireworks = Instantiate(MonumentParticle[UnityEngine.Random.Range(0, MonumentParticle.Length)]);
        tempFireworks.transform.position = tempPos;
        // The firework always spawns. The haptic pulse and sound happen only when vibration is on
        // and the level is not yet complete.
        if (SettingsPanelControl.Instance.VibrationOn && !Car.LevelComplete)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            AudioManager.Instance.playSFX("FireWork", 0.25f);
        }

        // Nothing in this class cancels the loop, so it keeps spawning fireworks every 1.5 s.
        Invoke("PlayParticelEffect", 1.5f);
    }

    private void Start()
    {
        NormalLocatioinGeneralTypes = new string[] { "邮局", "办公室", "购物中心", "工厂", "办公室", "度假胜地", "农场",
            "天文台", "加油站", "公寓", "工作", "酒店", "教堂", "办公室", "家", "医院", "工作", "酒店", "购物中心", "办公室",
            "公寓", "百货商店", "加油站", "酒店", "餐厅", "体育场", "办公室", "超级商店", "工作", "度假胜地", "工作", "工厂",
            "酒店", "公寓", "医院", "学校", "咖啡馆", "工作", "餐厅", "电影院大厅", "家", "工厂", "赌场", "工作", "办公室",
            "公寓", "工作", "办公室", "家", "公寓", "电影院大厅", "家", "家", "家", "家"
        };
        foreach(string monumentName in NormalMonumentName)
        {
            Debug.Log(" NormalMonumentName text -------------" + monumentName);
        }
    }
}
