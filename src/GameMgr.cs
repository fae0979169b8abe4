/*
 * Holds the scene-wide singleton that shows one of six top-level pages per game state, picks the
 * world to play and hands its data on for loading, and owns the floating message, modal and error
 * UI. Awake stores the instance and the active scene before anything asks which scene is running.
 * Start sets the first state, and Update re-applies that state's page every frame and watches for
 * a double Escape press. ChangeWorld must run before LoadNextData, since it fills the world id,
 * path and play data that LoadNextData reads. A static helper fetches the current year's holiday
 * list and says whether a day counts as a play day. A second component loads a talent table from a
 * CSV file and draws random visible talents into the shared TalentList.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Spine;
/**
 * 游戏状态管理
 * **/
public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; code that reads Instance before this component's Awake has run sees null.
    /// </summary>
    static GameMgr Inst;
    public bool RealNameCtrl = false;
    public bool NoAdPackage = false;
    public bool isTestPackage = false;
    #region --  --
    public bool BaiBao = false;
    /// <summary>
    /// Loaded in Awake from Resources; which asset this field gets depends on the active scene,
    /// while the next one gets the same asset in both scenes.
    /// </summary>
    private TextAsset TxtYinSiZhengCeDy;
    private TextAsset TxtYinSiZhengCeMMY;
    #endregion
    #region - get -
    public static GameMgr Instance { get { return Inst; } }
    public TextAsset GetTxtYinSiZhengCeDy { get { return TxtYinSiZhengCeDy; } }
    public TextAsset GetTxtYinSiZhengCeMMY { get { return TxtYinSiZhengCeMMY; } }
    /// <summary>
    /// These three properties read and write the private strings declared in the ad region;
    /// ChangeWorld copies either the magic string or the Xiuxian string into the res property
    /// before the talent config is read.
    /// </summary>
    public string GetXiuXianRes { get { return XiuXianRes; } set { XiuXianRes = value; } }
    public string GetRes { get { return res; } set { res = value; } }
    public string GetMagicRes { get { return MagicRes; } set { MagicRes = value; } }
    #endregion
    #region - 基础属性 -
    [HideInInspector]
    public UmengUpdata umengUpdata;
    [HideInInspector]
    public PlayerSaveData playerSaveData;
    [HideInInspector]
    public FriendsSaveData friendsSaveData;
    [HideInInspector]
    public GameSystem _gameSystem;
    [HideInInspector]
    public Utility.GameStates _gameStates;
    [HideInInspector]
    public bool HttpError = false;
    #endregion
    #region - 游戏面板 -
    public GameObject[] GamePage;
    public Sprite[] TalentIcon;
    public GameObject TalentTips;
    public int AllList;
    [HideInInspector]
    public int WorldIndex;
    [HideInInspector]
    public int comingIndex;
    public GameObject Stopwatch;
    public GameObject Modal;
    public GameObject Modal_F;
    public GameObject HuManWin;
    public GameObject HuManLose;
    private GameObject _quitText;
    private Vector3 _pos;
    #endregion
    /// <summary>
    /// 勿动
    /// </summary>
    #region - 状态动态字符串 - 
    [HideInInspector]
    public string IsBanner;
    [HideInInspector]
    public string IsRealName;
    [HideInInspector]
    public string DeviceId;
    [HideInInspector]
    public string IsQQGroup;
    [HideInInspector]
    public string QQUrl;
    [HideInInspector]
    public float Chiping;
    [HideInInspector]
    public float Shiping;
    [HideInInspector]
    public int IsResart;
    #endregion
    #region - 状态面板 -
    [HideInInspector]
    public GameObject PlayingObj;
    #endregion
    #region - 游戏数据 -
    [HideInInspector]
    public int RoleTalent;
    public int RoleSSRTalent;
    public bool isOpen;
    #endregion
    #region - gif图-
    public GameObject HeadAnim;
    #endregion
    #region - 世界变化 -
    public int WORLDID;
    [HideInInspector]
    public string WORLDPATH;
    [HideInInspector]
    public string WORLDPLAYDATA;
    [HideInInspector]
    public string MagicWorldData;
    [HideInInspector]
    public string XiuxianWorldDara;
    #endregion
    /// <summary>
    /// 勿动
    /// </summary>
    #region - 广告 -
    [HideInInspector]
    public bool ShowBanner = true;
    [HideInInspector]
    public bool IOSIsUpdateShowBanner;
    [HideInInspector]
    public Scene scene;

    [HideInInspector]
    string res; string MagicRes; string XiuXianRes;
    #endregion

    public GameObject adLoading;
    void Awake()
    {
        Debug.Log(Application.persistentDataPath);
        // Runs before the instance and scene are stored, and only touches the main camera
        // viewport.
        PadChangeScreen();
        Inst = this;
        ShowBanner = true;
        // Must be stored before the first IsNewFantasyWorldScene call below, because that method
        // compares this scene's name.
        scene = SceneManager.GetActiveScene();
        // The no-ad flag is set from PlayerPrefs only when the key exists and holds that exact
        // integer; otherwise the Inspector value stays.
        if (PlayerPrefs.HasKey("NoAdPackage") && PlayerPrefs.GetInt("NoAdPackage") == 64)
        {
            NoAdPackage = true;
        }
        if (IsNewFantasyWorldScene())//判断是不是新奇幻世界
        {
            TxtYinSiZhengCeDy = Resources.Load<TextAsset>("dy_Mf");
            TxtYinSiZhengCeMMY = Resources.Load<TextAsset>("mmy");
        }
        else
        {
            TxtYinSiZhengCeDy = Resources.Load<TextAsset>("dy");
            TxtYinSiZhengCeMMY = Resources.Load<TextAsset>("mmy");
        }
        _gameSystem = new GameSystem();
        // The floating message text and its start position are captured once; ShowQuitText moves
        // the text relative to this saved y.
        _quitText = transform.Find("Canvas/QuitText").gameObject;
        _pos = _quitText.transform.localPosition;

        // OpenErrorUI uses this cached component, so _errorObj must be assigned in the Inspector
        // before Awake runs.
        _errorUI = _errorObj.GetComponent<ErrorUI>();
        Debug.Log("进入完成");

        if (!IsNewFantasyWorldScene())
        {
            // Only looked up outside the new fantasy scene; there choseWorldObj keeps whatever the
            // Inspector holds.
            choseWorldObj = transform.Find("Canvas/LoginPage/ChoseWorldBg").gameObject;
        }
    }
    /// <summary>
    /// 横屏模式
    /// </summary>
    private void PadChangeScreen()
    {
        //已经调成pad100版的标准1.5长宽比
        if (1f * Screen.height / Screen.width < 1.5f)
        {
            // 1f forces float division. A 1920x1080 landscape screen gives 0.5625, below 1.5, so
            // the camera draws only the middle 40% of the width, starting at 30%. A 1080x2340
            // portrait screen gives about 2.17 and keeps the full viewport.
            Camera.main.rect = new Rect(0.3f, 0, 0.4f, 1);
        }


    }
    void Start()
    {
        UmengMgr.Instance.ProfileSignIn();
        
        Application.runInBackground = true;
        // Starting in Advice makes the first Update show page 0 and hide pages 1 to 5.
        _gameStates = Utility.GameStates.Advice;
        DeviceId = SystemInfo.deviceUniqueIdentifier;
    }
    private void OnEnable()
    {
        // Added here and removed in OnDisable, so a disabled or destroyed manager no longer
        // receives reward errors.
        EventSystems.RewardError += RewardErrorCallback;
    }

    private void OnDisable()
    {
        EventSystems.RewardError -= RewardErrorCallback;
    }

    /// <summary>
    /// 请求广告
    /// </summary>
    /// <param name="_pos"></param>
    public void ShowNativeBanner(int _pos)
    {
    }
    /// <summary>
    /// 切割是不是新的奇幻世界场景
    /// </summary>
    /// <returns></returns>
    public bool IsNewFantasyWorldScene()
    {
        // Compares the scene captured in Awake, not the scene active at call time.
        if (scene.name == "NewFantasyWorld")
            return true;
        return false;
    }
    void Update()
    {
        OnDoubleClickQuit();
        // Runs every frame, so code that switches one of pages 0 to 5 directly is overridden on
        // the next frame unless _gameStates changes too.
        GameStates(_gameStates);
    }

    #region - C# Callback -
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Regaining focus hides the ad loading overlay; losing focus does nothing.
            Instance.adLoading.SetActive(false);
        }
    }
    #endregion

    private void OnApplicationQuit()
    {
        UmengMgr.Instance.ProfileSignOff();
    }
    void GameStates(Utility.GameStates gameStates)
    {
        // Each listed state activates one of GamePage[0] to GamePage[5] and deactivates the other
        // five, so GamePage needs at least six entries. GamePage[6] is left to the experience page
        // methods, and a state not listed leaves every page as it is.
        switch (gameStates)
        {
            case Utility.GameStates.Advice:
                GamePage[0].SetActive(true);
                GamePage[1].SetActive(false);
                GamePage[2].SetActive(false);
                GamePage[3].SetActive(false);
                GamePage[4].SetActive(false);
                GamePage[5].SetActive(false);
                break;
            case Utility.GameStates.Loading:
                GamePage[0].SetActive(false);
                GamePage[1].SetActive(true);
                GamePage[2].SetActive(false);
                GamePage[3].SetActive(false);
                GamePage[4].SetActive(false);
                GamePage[5].SetActive(false);
                break;
            case Utility.GameStates.Start:
                GamePage[0].SetActive(false);
                GamePage[1].SetActive(false);
                GamePage[2].SetActive(true);
                GamePage[3].SetActive(false);
                GamePage[4].SetActive(false);
                GamePage[5].SetActive(false);
                break;
            case Utility.GameStates.Talent:
                GamePage[0].SetActive(false);
                GamePage[1].SetActive(false);
                GamePage[2].SetActive(false);
                GamePage[3].SetActive(true);
                GamePage[4].SetActive(false);
                GamePage[5].SetActive(false);
                break;
            case Utility.GameStates.Property:
                GamePage[0].SetActive(false);
                GamePage[1].SetActive(false);
                GamePage[2].SetActive(false);
                GamePage[3].SetActive(false);
                GamePage[4].SetActive(true);
                GamePage[5].SetActive(false);
                break;
            case Utility.GameStates.Playing:
                GamePage[0].SetActive(false);
                GamePage[1].SetActive(false);
                GamePage[2].SetActive(false);
                GamePage[3].SetActive(false);
                GamePage[4].SetActive(false);
                GamePage[5].SetActive(true);
                break;
        }
    }
    public void OpenTalentTips()
    {
        StartCoroutine(TalentShow());
    }
    IEnumerator TalentShow()
    {
        // Fades in over 0.5 s. The one-second wait starts at the same moment, so the tips stay
        // fully visible for about 0.5 s before the 0.5 s fade-out.
        Instance.TalentTips.GetComponent<Image>().DOFade(1, 0.5f);
        yield return new WaitForSeconds(1);
        Instance.TalentTips.GetComponent<Image>().DOFade(0, 0.5f);
    }
    /// <summary>
    /// 隐藏Native广告
    /// </summary>
    public void HibeNativeBanner()
    {
    }
    #region - 白宝书 -
    //获取信息转json并发送
    /// <summary>
    /// 获取系统信息
    /// </summary>
    public void PostSystemInfo()
    {
        // Sends the current GetSystemInfoData.infoData, so GetSystemInfoData.Init must run first,
        // as SystemInfoDataFunc does; the response callback is empty.
        HttpRequest.Instance.HttpPost<SystemInfoData>(Utility.Uservisitors, GetSystemInfoData.infoData,
            "POST",(isOk, res) =>
        {
        });
    }
    private bool IsTiming = false;
    private float CountDown = 0;
    /// <summary>
    /// The first Escape press stores Time.time in CountDown, where zero means no window is open; a
    /// second press while it is set quits. Presses at 10.0 s and 11.2 s quit. After a press at 10.0
    /// s the window clears once Time.time passes 12.0 s, so a press at 12.5 s opens a new window.
    /// </summary>
    void OnDoubleClickQuit()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CountDown == 0)
            {
                CountDown = Time.time;
                IsTiming = true;
            }
            else
            {
                // Both branches quit the application; the no-ad branch only logs first.
                if (Inst.NoAdPackage)
                {
                    Debug.Log("NoAdPackage");
                    Application.Quit();
                    return;
                }
                Application.Quit();
            }
        }
        //计时 并确保计时环节不足2秒
        if (IsTiming && Time.time - CountDown > 2)
        {
            CountDown = 0;
            IsTiming = false;
        }
    }
    #endregion

    public ModlUI CreateMoeal()
    {
        if (IsNewFantasyWorldScene())//判断是不是新奇幻世界
        {
            // Copies are parented to this object's third child, so that child's position in the
            // hierarchy must not change; the caller gets the ModlUI on the new copy.
            return Instantiate(Modal_F, transform.GetChild(2).transform).GetComponent<ModlUI>();
        }
        else
        {
            return Instantiate(Modal, transform.GetChild(2).transform).GetComponent<ModlUI>();
        }
    }

    public void OpenExperiencePage()
    {
        // GamePage[6] is outside the state switch, so it stays open across state changes until
        // CloseExperiencePage runs.
        GamePage[6].SetActive(true);
    }
    public void CloseExperiencePage()
    {
        GamePage[6].SetActive(false);
    }
    public void ShowQuitText(string str, Color color, int fontSize = 24, float Ypox = 100f, float speed = 1)
    {
        _quitText.transform.GetComponent<Text>().text = str;
        _quitText.transform.GetComponent<Text>().color = color;
        _quitText.transform.GetComponent<Text>().fontSize = fontSize;
        // x is forced to 0, and y rises Ypox above the saved start over speed seconds. The return
        // is scheduled at a fixed 1.5 s whatever speed is, and it takes 1 s.
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y + Ypox, 0), speed);
        // Invoke finds the method by this string, so renaming CloseQuitText without changing the
        // string stops the text from moving back.
        Invoke("CloseQuitText", 1.5f);
    }
    public void CloseQuitText()
    {
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y, 0), 1);
    }
    public void SystemInfoDataFunc()
    {
        // Init fills infoData before it is logged and posted.
        GetSystemInfoData.Init();
        Debug.Log(JsonMapper.ToJson(GetSystemInfoData.infoData));
        PostSystemInfo();
    }
    /// <summary>
    /// 随机世界
    /// </summary>
    public void ChangeWorld()
    {
        // index picks matching entries of worldId and worldPath; 0 is the magic world, and any
        // other index takes the Xiuxian resource and data.
        int index;
        if (IsNewFantasyWorldScene())
        {
            // The new fantasy scene always plays index 0.
            index = 0;
            GetRes = GetMagicRes;
        }
        else
        {
            // Range with int arguments excludes the upper bound, so with the two-entry worldId
            // list this gives 0 or 1 with equal odds.
            index = UnityEngine.Random.Range(0, worldId.Count);
            if (index == 0)
            {
                GetRes = GetMagicRes;
            }
            else
            {
                GetRes = GetXiuXianRes;
            }
            Debug.Log("随机世界：" + index);

        }

        Instance.WORLDID = worldId[index];
        Instance.WORLDPATH = worldPath[index];
        // The shared talent list is emptied before ReturnList reads the chosen world's config from
        // res, which was set just above.
        TalentList.talentList.Clear();
        if (index == 0)
        {
            // WORLDPLAYDATA is what LoadNextData passes on when no HTTP error was recorded.
            Instance.WORLDPLAYDATA = Instance.MagicWorldData;

            //判断是魔法世界并读取对应文件

            ScreenLoaclTalent.ReturnList(Instance.res);//读取魔法世界选配置
        }
        else
        {
            Instance.WORLDPLAYDATA = Instance.XiuxianWorldDara;
            //判断是修仙世界并读取对应文件

            ScreenLoaclTalent.ReturnList(Instance.res);//读取修仙世界选配置
        }

    }

    public void LoadNextData()
    {
        double unixTime;
        string decompress;//解压
        // Needs ChangeWorld to have set WORLDPATH and WORLDPLAYDATA. After an HTTP error, the
        // world file named by WORLDPATH is read locally and its decompressed text is passed on.
        // Otherwise WORLDPLAYDATA is passed directly, and its size is stored as text on the game
        // system.
        if (Instance.HttpError)
        {
            //如果请求出错，则读取本地对应的加载的世界文件
            LocalDataMgr.Instance.ReadStreamingAssetsData(Instance.WORLDPATH, out unixTime, out decompress);
            ThreadAgl.StartThrAgl(decompress);
        }
        else
        {
            double dataSize = LocalDataMgr.Instance.GetDataSizeNow(Instance.WORLDPLAYDATA);
            Instance._gameSystem.xiuXianDataSize = dataSize.ToString();
            ThreadAgl.StartThrAgl(Instance.WORLDPLAYDATA);
        }

    }

    public void ShowInter(float time)
    {
    }

    public void ByChipingLerp()
    {
    }

    [Header("可能报错界面")]
    public GameObject _errorObj;
    /// <summary>
    /// Cached from _errorObj in Awake.
    /// </summary>
    private ErrorUI _errorUI;
    public void OpenErrorUI(string title, string content, bool isQuit = false)
    {
        ByChipingLerp();
        _errorObj.SetActive(true);
        _errorUI.SetValue(title, content, isQuit);
    }

    public void CloseErrorUI()
    {
        _errorObj.SetActive(false);
    }

    private void RewardErrorCallback(string msg, bool isShow)
    {
        // isShow picks the title: true shows the idle-timeout title and false the network-error
        // title. msg becomes the body, and isQuit stays false.
        if (isShow)
        {
            // The panel is opened through UnityMainThread.Execute so the UI change runs on Unity's
            // main thread, where scene objects must be changed.
            UnityMainThread.Execute(() =>
            {
                OpenErrorUI("挂机超时", msg);
            });
        }
        else
        {
            UnityMainThread.Execute(() =>
            {
                OpenErrorUI("网络异常", msg);
            });
        }
    }

    /// <summary>
    /// worldId and worldPath are parallel lists indexed by ChangeWorld; keep their order and length
    /// in step, with the magic world at index 0.
    /// </summary>
    [HideInInspector]
    public List<int> worldId = new List<int>()
        {
        1000001,2000001
        };
    [HideInInspector]
    public List<string> worldPath = new List<string>()
    {
        "Magic.dat",
        "Xiuxian.dat"
    };



    [HideInInspector]
    public bool awardSwitch;

    [HideInInspector]
    public RedEnvelopeRainSaveData awardData;

    [HideInInspector]
    public ChoseWorldSaveData choseWorldData;
    [HideInInspector]
    public GameObject choseWorldObj;
    /// <summary>
    /// 1是上弦月，2是满月，3是下弦月，负数是降月
    /// </summary>
    [HideInInspector]
    public int WHICHWORLD;
    [HideInInspector]
    public List<TalentData> CurXiuTalentsList = new List<TalentData>();
    [HideInInspector]
    public List<TalentData> CurMagTalentsList = new List<TalentData>();
}

/// <summary>
/// 判断是不是节假日
/// </summary>
public static class JudgeHoliday
{
    /// <summary>
    /// 添加节假日集合
    /// </summary>
    public static void AddHolidayDic()
    {
        // Fetches the current year's holiday data asynchronously. Until the callback succeeds,
        // both collections stay empty and every day falls back to the weekday rule.
        var nowYear = DateTime.Now.Year.ToString();
        string url = $"http://timor.tech/api/holiday/year/{nowYear}";
        HttpRequest.Instance.StartGet(url, null, "GET", (isOk, res) =>
        {
            if (isOk)
            {
                // Each entry's date string becomes a key in both collections, and the response is
                // parsed again on every access. A second call adds the same dates again, and
                // Dictionary.Add throws on a key already present.
                for (var i = 0; i < JsonMapper.ToObject(res)["holiday"].Count; i++)
                {
                    holidayDicKeyList.Add(JsonMapper.ToObject(res)["holiday"][i]["date"].ToString());
                    judHolidayDic.Add(JsonMapper.ToObject(res)["holiday"][i]["date"].ToString(), JsonMapper.ToObject(res)["holiday"][i]);
                }
            }
        });
    }
    /// <summary>
    /// 判断是否包括在那一天
    /// </summary>
    /// <param name="year">目标年</param>
    /// <param name="month">目标月</param>
    /// <param name="day">目标天</param>
    public static bool JudIsGame(int year, int month, int day)
    {

        // Month and day are zero-padded to match the yyyy-MM-dd keys; month 3 and day 7 give "03"
        // and "07".
        string nowMonth;
        string nowDay;
        if (month < 10)
        {
            nowMonth = "0" + month.ToString();
        }
        else
        {
            nowMonth = month.ToString();
        }
        if (day < 10)
        {
            nowDay = "0" + day.ToString();
        }
        else
        {
            nowDay = day.ToString();
        }
        return JudWeekHoliday(year.ToString() + "-" + nowMonth + "-" + nowDay);
    }
    /// <summary>
    /// 判断是是工作日还是节假日
    /// </summary>
    static bool JudWeekHoliday(string nowTime)
    {
        bool ret = false;
        // A linear scan; ret ends true only when a listed date matches, and the loop stops at the
        // first match.
        for (var i = 0; i < holidayDicKeyList.Count; i++)
        {
            if (holidayDicKeyList[i] == nowTime)
            {
                ret = true;
                break;
            }
            else
            {
                ret = false;
            }
        }
        // A listed date's own holiday flag decides the result even on a weekend; only unlisted
        // dates use the weekday rule.
        if (ret)
        {
            return JudHoliday(nowTime);
        }
        else
        {
            // JudWeek checks the weekday of the year, month and day passed to JudIsGame.
            return JudWeek(nowTime);
        }
    }
    /// <summary>
    /// 判断是否是周末（含周五）
    /// </summary>
    static bool JudWeek(string nowTime)
    {
        // ParseExact throws unless the text is exactly yyyy-MM-dd, which the padding in JudIsGame
        // provides.
        DayOfWeek week = DateTime.ParseExact(nowTime, "yyyy-MM-dd", null).DayOfWeek;
        // Friday counts along with the weekend, so Friday to Sunday return true.
        if (week == DayOfWeek.Saturday || week == DayOfWeek.Sunday || week == DayOfWeek.Friday)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断是否是节假日
    /// </summary>
    static bool JudHoliday(string nowTime)
    {
        // The entry's holiday value is compared by its text form with "True"; any other text, such
        // as a false flag, gives false.
        if (judHolidayDic[nowTime]["holiday"].ToString() == "True")
        {
            return true;
        }
        return false;
    }

    //节假日字典
    public static Dictionary<string, JsonData> judHolidayDic = new Dictionary<string, JsonData>();
    //节假日Key值集合   
    public static List<string> holidayDicKeyList = new List<string>();

}

public class LoadReadTalent : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; RangeTanlent reads the table through Instance.
    /// </summary>
    private static LoadReadTalent Inst;

    public List<TalentData> talentList = new List<TalentData>();


    public List<string[]> arrayTalentData;

    public static LoadReadTalent Instance
    {
        get
        {
            return Inst;
        }
    }

    void Awake()
    {
        Inst = this;
    }


    /// <summary>
    /// 读取两个世界天赋配置表
    /// </summary>
    public void ReadStreamingTanlent()
    {
        //初始化
        arrayTalentData = new List<string[]>();
        //读取此文件，拿到数据，给homeprese
        string path = "XiuxianTalent.csv";
        double unixTime;
        string decompress; //解压
        LocalDataMgr.Instance.ReadStreamingAssetsData(path, out unixTime, out decompress);
        // Each line becomes a row and each comma a column. A row needs at least five columns, with
        // integers in columns 0, 2 and 3, or the index or int.Parse throws; a blank line at the
        // end of the file also throws. With CRLF endings the \r stays on the last column, content.
        string[] rowArray = decompress.Split('\n');



        for (int i = 0; i < rowArray.Length; i++)
        {
            string[] columnArray = rowArray[i].Split(',');
            arrayTalentData.Add(columnArray);
        }

        
        // Rows are appended to talentList without clearing it first, so a second call adds every
        // talent again.
        for (int i = 0; i < arrayTalentData.Count; i++)
        {
            TalentData talent = new TalentData();
            talent.id = int.Parse(arrayTalentData[i][0]);
            talent.name = arrayTalentData[i][1];
            talent.hiddent = int.Parse(arrayTalentData[i][2]);
            talent.weight = int.Parse(arrayTalentData[i][3]);
            talent.content = arrayTalentData[i][4];
            talentList.Add(talent);
        }

    }

    /// <summary>
    /// 随机10次，替换10个
    /// </summary>
    public void RangeTanlent()
    {
        // Each pass draws one talent. A draw whose hiddent is 1 does not count and is redrawn, so
        // there are 10 visible draws. A visible talent whose id is already in
        // TalentList.talentList is skipped but still uses a pass, so at most 10 are added. The
        // table needs at least one talent whose hiddent is not 1, or the loop keeps redrawing;
        // with an empty table the index throws.
        for (int i = 0; i < 10; i++)
        {
            int r = UnityEngine.Random.Range(0, Instance.talentList.Count);
            if (Instance.talentList[r].hiddent != 1)
            {
                if (TalentList.talentList.Count > 0)
                {
                    bool exists = false;
                    for (int k = 0; k < TalentList.talentList.Count; k++)
                    {
                        if (Instance.talentList[r].id == TalentList.talentList[k].id)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        TalentList.talentList.Add(Instance.talentList[r]);
                    }

                }
                else
                {
                    TalentList.talentList.Add(Instance.talentList[r]);

                }
            }
            else
            {
                // Undoing the increment repeats this pass with a fresh draw.
                i -= 1;
            }
        }
    }
}
