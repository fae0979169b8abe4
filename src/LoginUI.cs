/*
 * Drives the title screen's login panel: it wires its buttons and dialogs, checks device
 * activation, and loads a QQ link from the server. Awake caches every child through FindObj, so
 * OnEnable can set the version label. Start fades in the main buttons and attaches their click
 * handlers only when each fade ends. Entering goes through OpenNext, which branches on save data
 * and on the scene type. The strengthen button applies a time-window gate for minors when the
 * server enables it. Server-driven values in GameMgr (IsRealName, IsBanner, ShowBanner,
 * isTestPackage, BaiBao) decide which paths run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using System.Security.Cryptography;
using LitJson;
using System;
/// <summary>
/// Expects the named child objects (Access, Strengthen, FriendShip, TextBox, dialogs) under its own
/// transform, and an Audio group two levels up under transform.parent.parent.
/// </summary>
public class LoginUI : MonoBehaviour
{
    //协议书
    private Button _agrBtn;
    private Button _priBtn;
    private Button _ageBtn;

    //其他
    private GameObject _closeBgAudio;//关闭bgm按钮
    private GameObject _openBgAudio;//开启bgm按钮
    private GameObject _button;//进入按钮
    private GameObject _strengthen;//强化按钮
    private GameObject _friendShip;//模式按钮
    private FriendsSaveData friendsSaveData;
    /// <summary>
    /// Must hold at least two sprites: index 0 is the plain friendship button and index 1 the gold
    /// one, chosen by ChangeFriendsShipBtnGold.
    /// </summary>
    public Sprite[] friendsBtn;
    public GameObject friendShip;
    private int _bgAudioIndex = 1;
    private GameObject _other;//其他按钮
    private GameObject _otherY;//其他按钮
    private GameObject _AgeAppropriateTips;//12+提示页
    private GameObject _AgeTips;//不在实名认证时间提示
    private GameObject _moreGame;//更多游戏
    private GameObject _submission;//反馈
   private Button GiftBtn;
    private GameObject GiftCodePage;

    private JsonData judgeActivaJson;
    /// <summary>
    /// Prefab spawned as a child of this panel when DetectActivation finds the device not activated
    /// or the request fails.
    /// </summary>
    public GameObject _ActivationCode;//激活码
    [HideInInspector]
    public GameObject _webViewPrefeb;
    private GameObject _versionObj;//版本号
    //qq，微信登入
    private Button QQLogin;
    private Button WeChatLogin;

    string _version; //更新

    /// <summary>
    /// QQ
    /// </summary>
    private string _qqUrl;
    #region 加载资源大小
    private double _resLength;
    #endregion
    private void Awake()
    {
        _bgAudioIndex = 1;
        _version = Application.version;
        GameMgr.Instance.IOSIsUpdateShowBanner = true;

        // Must run before anything else here, because every later method uses the cached
        // references; the background-audio "close" button starts hidden so only the "open" one
        // shows.
        FindObj();
        _closeBgAudio.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        ShowBtn();
        // The activation check and the system-info call run only in test packages.
        if (GameMgr.Instance.isTestPackage)
        {
            DetectActivation();
        }
        JudgeHoliday.AddHolidayDic();

        //判断是不是新的幻想世界场景，是就将天赋进行保存，否则就调用以前的
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.RoleTalent =
                FriendsShipMgr.Instance.friendsSaveData.friendsList[0].localUnlockTalent;
            GameMgr.Instance.RoleSSRTalent =
                FriendsShipMgr.Instance.friendsSaveData.friendsList[1].localUnlockTalent;
        }

        

        if (GameMgr.Instance.isTestPackage)
        {
            GameMgr.Instance.SystemInfoDataFunc();
        }

        //百宝云平台
        if (GameMgr.Instance.BaiBao)
        {
            // Hides the whole TextBox group, including the version label, agreement links and QQ
            // entry.
            this.transform.Find("TextBox").gameObject.SetActive(false);
            
        }
    }
    public void OnEnable()
    {

        // Paired with OnDisable: the IsPlayBgm handler is added on each enable and removed on each
        // disable, so it is never registered twice.
        _bgAudioIndex = 1;

        EventSystems.IsPlayBgm += IOSBgmCtrl;
        GameMgr.Instance.ByChipingLerp();

        PostQQUrl();
        // Relies on Awake having already cached _versionObj; Unity runs Awake before the first
        // OnEnable.
        _versionObj.GetComponent<Text>().text = string.Format("当前版本：v{0}", _version);
      
    }

    public void IOSBgmCtrl(bool isMust)
    {
        // isMust true plays the GameMgr canvas music and false stops it; both look up the Canvas
        // child on every call.
        Debug.Log(isMust);
        if (!isMust)
        {
            GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Stop();
            return;
        }
        GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Play();

    }

    private float delayTime = 0.0f;
    private void Update()
    {
        // Does nothing when banners are off in the new scene layout.
        if (!GameMgr.Instance.ShowBanner && GameMgr.Instance.IsNewFantasyWorldScene())
        {
            return;
        }
        if (GameMgr.Instance.IsBanner == "1")
        {
            // With IsBanner "1", delayTime counts up in seconds and wraps to 0 once it reaches 15,
            // so it cycles over about 15 seconds.
            if (delayTime >= 15)
            {
                delayTime = 0;
            }
            delayTime += Time.deltaTime;
        }
    }
    private void OnDisable()
    {
        EventSystems.IsPlayBgm -= IOSBgmCtrl;
    }
    /// <summary>
    /// 寻找所有游戏物体
    /// </summary>
    private void FindObj()
    {
        // Transform.Find returns null for a missing path, so a renamed child makes the following
        // .gameObject or GetComponent throw here in Awake.
        _button = this.transform.Find("Access").gameObject;
        _strengthen = this.transform.Find("Strengthen").gameObject;
        _friendShip = this.transform.Find("FriendShip").gameObject;
        _versionObj = this.transform.Find("TextBox/Version").gameObject;
        _agrBtn = this.transform.Find("TextBox/Ctrl/AgrBtn").GetComponent<Button>();
        _agrBtn.onClick.AddListener(OpenUserAgr);
        _priBtn = this.transform.Find("TextBox/Ctrl/PriBtn").GetComponent<Button>();
        _priBtn.onClick.AddListener(OpenAgr);
        _ageBtn = this.transform.Find("12+").GetComponent<Button>();
        _ageBtn.onClick.AddListener(OpenAgeAppropriate);
        _closeBgAudio = this.transform.Find("CloseAudio").gameObject;
        _openBgAudio = this.transform.Find("OpenAudio").gameObject;
        _other = this.transform.Find("OtherTapYinsi").gameObject;
        _otherY = this.transform.Find("OtherTapYonghu").gameObject;

        // In both agreement dialogs, "yes" and "no" do the same thing: they only close the dialog.
        _other.transform.Find("bg/no").GetComponent<Button>().onClick.AddListener(() =>
        {
            _other.SetActive(false);
        });
        _other.transform.Find("bg/yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            _other.SetActive(false);
        });
        _otherY.transform.Find("bg/no").GetComponent<Button>().onClick.AddListener(() =>
        {
            _otherY.SetActive(false);
        });
        _otherY.transform.Find("bg/yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            _otherY.SetActive(false);
        });

        _AgeAppropriateTips = this.transform.Find("AgeAppropriateTips").gameObject;
        _AgeAppropriateTips.transform.Find("Return").GetComponent<Button>().onClick.AddListener(() =>
        {
            _AgeAppropriateTips.SetActive(false);
        });

        _AgeTips = this.transform.Find("AgeTips").gameObject;
        _AgeTips.transform.Find("Return").GetComponent<Button>().onClick.AddListener(() =>
        {
            _AgeTips.SetActive(false);
        });
       

        _submission = this.transform.Find("Submission").gameObject;
        qq = this.transform.Find("TextBox/qq");
        publish_dy = Resources.Load<TextAsset>("publish_dy");
        publish_all = Resources.Load<TextAsset>("publish_all");
        publish_tap = Resources.Load<TextAsset>("publish_tap");
        // Only the publish_tap text is shown; the other two assets are loaded but not displayed
        // here.
        this.transform.Find("TextBox/item/Text").GetComponent<Text>().text = publish_tap.text;
        // The QQ entry starts hidden, and nothing in this class shows it again.
        qq.gameObject.SetActive(false);
        GiftBtn = this.transform.Find("GiftBtn").GetComponent<Button>();
       GiftCodePage = this.transform.Find("GiftCodeMod").gameObject;
       GiftBtn.onClick.AddListener(()=> {
           GiftCodePage.SetActive(true);
       });
    }
    private void OpenAgr()
    {
        // Each agreement or age link calls the same GameMgr effect before opening its dialog.
        GameMgr.Instance.ByChipingLerp();
        _other.SetActive(true);
    }

    private void OpenUserAgr()
    {
        GameMgr.Instance.ByChipingLerp();
        _otherY.SetActive(true);
    }

    private void OpenAgeAppropriate()
    {
        GameMgr.Instance.ByChipingLerp();
        _AgeAppropriateTips.SetActive(true);
    }

    private void OpenMore()
    {
    }
    private TextAsset publish_dy;//抖音包
    private TextAsset publish_all;//白包
    private TextAsset publish_tap;
    private Transform qq;
    private int GetPlayerIsRealName()
    {
        return PlayerPrefs.GetInt("isRealName");
    }

    private void DetectActivation()
    {
        // The same timestamp is both signed and sent, so the server can recompute the MD5 sign
        // over the time field.
        string timeStamps = Utility.GetTimeStamps();
        ActivationHttpRequesData httpData = new ActivationHttpRequesData();
        httpData.sign = Utility.UserMd5Post(timeStamps);
        httpData.time = timeStamps;
        httpData.deviceId = GameMgr.Instance.DeviceId;
        httpData.activation = "";
        HttpRequest.Instance.HttpPost<ActivationHttpRequesData>(Utility.ACTIVATURL, httpData, "POST", (isOk, res) =>
        {
            if (isOk)
            {
                judgeActivaJson = JsonMapper.ToObject(res);
                // Any code other than 1 spawns the activation prompt; int.Parse throws if the code
                // field is not numeric text.
                if (int.Parse(judgeActivaJson["code"].ToString()) != 1)
                {
                    Instantiate(_ActivationCode, this.transform);
                }
                else
                {
                    Debug.Log("此设备号已激活");
                }
            }
            else
            {
                // A failed request also spawns the prompt, so a device without a response is
                // handled like one that is not activated.
                Instantiate(_ActivationCode, this.transform);
                Debug.Log(isOk.ToString() + "请求失败？");
                return;
            }
        });
    }

    private void ShowQQWeChatLogin()
    {
    }

    private void ShowBtn()
    {
        // Each click listener is attached in the fade's OnComplete, so taps during the first 1.5
        // seconds do nothing. ShowBtn runs once from Start, so each listener is added once.
        _button.GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
        {
            _button.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
                // OpenNext runs 0.1 s after the click sound starts rather than in the same frame.
                Invoke("OpenNext", 0.1f);
            });
        });
        _strengthen.GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
        {
            _strengthen.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
                // Minor gate, applied only when the server flag IsRealName is "1". A stored
                // isRealName of 2 marks a minor; any other value, including the default 0 when the
                // key is missing, is treated as an adult. A minor may enter only on a day
                // JudIsGame accepts and when the hour is 20. For example, 20:59 passes but
                // 21:00 shows AgeTips.
                if (GameMgr.Instance.IsRealName == "1")
                {
                    if (GetPlayerIsRealName() == 2)
                    {
                        if (JudgeHoliday.JudIsGame(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
                        {
                            // The check uses local device time, and the upper hour bound is
                            // exclusive, so only the 20:00–20:59 span is allowed.
                            if (DateTime.Now.Hour >= 20)
                            {
                                if (DateTime.Now.Hour < 21)
                                {
                                    Debug.Log("周末晚上8-9点可用玩");
                                    GameMgr.Instance.OpenExperiencePage();
                                    return;
                                }

                            }
                            _AgeTips.SetActive(true);
                            Debug.Log("超出规定时间");
                            return;
                        }
                        _AgeTips.SetActive(true);
                        Debug.Log("由于您是未成年人，并不再游戏时间内");
                        return;
                    }
                    Debug.Log("您是成年人");
                    GameMgr.Instance.OpenExperiencePage();
                    return;
                }
                Debug.Log("未开启实名认证");
                GameMgr.Instance.OpenExperiencePage();
                //开启体验版
            });
        });
        _friendShip.GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
        {
            _friendShip.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
                friendShip.SetActive(true);
            });
        });
        // Unlike the faded buttons, the feedback button is live at once, possibly before PostQQUrl
        // has filled _qqUrl.
        _submission.GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL(_qqUrl);
        });

        
        // Sets the friendship sprite before its fade begins, so the button fades in with the
        // correct look.
        ChangeFriendsShipBtnGold();
        _openBgAudio.GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(() =>
        {
            // The "open" button mutes: it swaps to the "close" button and mutes the parent
            // AudioSource and every AudioSource child of the Audio group; the "close" handler
            // below undoes both.
            _openBgAudio.GetComponent<Button>().onClick.AddListener(() =>
            {
                _closeBgAudio.gameObject.SetActive(true);
                _openBgAudio.SetActive(false);
                transform.parent.GetComponent<AudioSource>().mute = true;
                for (int i = 0; i < transform.parent.parent.Find("Audio").childCount; i++)
                {
                    transform.parent.parent.Find("Audio").GetChild(i).GetComponent<AudioSource>().mute = true;
                }
            });
        });
        _closeBgAudio.GetComponent<Button>().onClick.AddListener(() =>
        {
            _closeBgAudio.SetActive(false);
            _openBgAudio.gameObject.SetActive(true);
            for (int i = 0; i < transform.parent.parent.Find("Audio").childCount; i++)
            {
                transform.parent.parent.Find("Audio").GetChild(i).GetComponent<AudioSource>().mute = false;
            }
            transform.parent.GetComponent<AudioSource>().mute = false;
        });
          
    }

    #region 多场景 选择场景//角色领取

    /// <summary>
    /// Routes the enter button. A stored in-progress save always takes priority and opens the
    /// load-save dialog for the current layout.
    /// </summary>
    private void OpenNext()
    {
        
        
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {

            if (LocalDataMgr.Instance.LoadPlayingSaveData() != null)
            {
                this.transform.Find("LoadSavedBg_f").gameObject.SetActive(true);
                return;
            }

            //存储数据
            GameMgr.Instance.WHICHWORLD = 0;
            GameMgr.Instance.GetRes = GameMgr.Instance.GetMagicRes;
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.MagicWorldData;
            GameMgr.Instance.WORLDID = GameMgr.Instance.worldId[0];

            GameMgr.Instance._gameStates = Utility.GameStates.Talent;
            //如果天赋列表的数量大于0就不加载天赋了
            if (TalentList.talentList.Count <= 0)
            {
                // Talents are loaded only when the static list is empty, so entering again does
                // not append a second copy.
                ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
            }
        }
        else
        {
            if (LocalDataMgr.Instance.LoadPlayingSaveData() != null)
            {
                this.transform.Find("LoadSavedBg").gameObject.SetActive(true);
                return;
            }
            // The older layout with no save lets the player pick a world instead.
            this.transform.Find("ChoseWorldBg").gameObject.SetActive(true);
        }

    }
    #endregion


    private void PostQQUrl()
    {
        QQData httpData = new QQData();
        // Uses the platform device identifier, whereas DetectActivation sends
        // GameMgr.Instance.DeviceId.
        httpData.deviceId = SystemInfo.deviceUniqueIdentifier;
        httpData.time = Utility.GetTimeStamps();
        httpData.sign = Utility.UserMd5Post(httpData.time);
        HttpRequest.Instance.HttpPost<QQData>(Utility.QQURL, httpData, "POST", (isOk, res) =>
        {
            if (isOk)
            {
                // 1 + "" is the string "1", so the check is a text comparison of the code field;
                // the response is parsed a second time to read data.url.
                if (JsonMapper.ToObject(res)["code"].ToString() == 1 + "")
                {
                    _qqUrl = JsonMapper.ToObject(res)["data"]["url"].ToString();
                }
            }
        });

    }

    /// <summary>
    /// Public, so other code can refresh the button after the friendship data changes; the new
    /// layout skips it entirely.
    /// </summary>
    public void ChangeFriendsShipBtnGold()
    {
        //判断是不是新的幻想世界场景，是就不负责该逻辑
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            // A whetherLock of 2 on the second friendship entry selects the gold sprite and shows
            // the gold text; any other value uses the plain sprite. SetNativeSize resizes the
            // Image to whichever sprite is chosen.
            if (GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock == 2)
            {
                _friendShip.GetComponent<Image>().sprite = friendsBtn[1];
                _friendShip.GetComponent<Image>().SetNativeSize();
                _friendShip.transform.Find("FriendsShipGoldText").gameObject.SetActive(true);
            }
            else
            {
                _friendShip.GetComponent<Image>().sprite = friendsBtn[0];
                _friendShip.GetComponent<Image>().SetNativeSize();
                _friendShip.transform.Find("FriendsShipGoldText").gameObject.SetActive(false);
            }
        }
    }

    void isRealName()
    {
    }
}
/// <summary>
/// Request body for the QQ link call: device id, a timestamp, and the MD5 sign derived from that
/// timestamp.
/// </summary>
class QQData
{
    public string deviceId { get; set; }

   
    /// <summary>
    /// Built by Utility.UserMd5Post from time, so the two must be set from the same timestamp
    /// value.
    /// </summary>
    public string sign { get; set; }

 

    public string time { get; set; }
}
