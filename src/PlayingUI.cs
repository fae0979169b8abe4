/*
 * Runs one play-through of a text life story. Each tap or choice pulls the next event from
 * ArithmeticMgr's queues, adds it as a message card in a scroll view and updates the eight
 * attribute readouts. OnEnable either restores a saved run from LocalDataMgr (event JSON, states
 * array, PlayerMod attributes and removed event ids) or starts a new one through GetData. GetData
 * dequeues an event together with its states array, and RanderList routes on the event's "type":
 * ordinary events go to RenderToData, while death or victory clear the save, report the result and
 * show the end view. While the player is alive, the run is saved whenever the app loses focus or
 * quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Utility;
/// <summary>
/// 开始游戏进行
/// </summary>
public class PlayingUI : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Template cloned into the scroll content for an event without a choice. RenderToData writes
    /// its Title and Content texts first, so each clone carries the new text.
    /// </summary>
    public GameObject _msgClass;
    /// <summary>
    /// Template cloned for an event with Yes and No buttons. Its title, content and button labels
    /// are written before cloning, just as with _msgClass.
    /// </summary>
    public GameObject _msgClass_btn;
    /// <summary>
    /// Results panel cloned by AnalyseBtn outside the new fantasy world scene. Its OverBg and
    /// ReturnBtn sprites are then swapped according to WorldIndex.
    /// </summary>
    public GameObject _overGame;
    /// <summary>
    /// Cloned instead of _overGame when IsNewFantasyWorldScene is true, and left with its own
    /// sprites.
    /// </summary>
    public GameObject _overGame_F; //神话世界
    /// <summary>
    /// 0,1,2  //背景
    /// </summary>
    public Sprite[] _overBg;
    /// <summary>
    /// 0,1,2  //返回按钮
    /// </summary>
    public Sprite[] _overReturn;

    #region UI
    /// <summary>
    /// 标题
    /// </summary>
    private GameObject _titleClass;
    /// <summary>
    /// 内容
    /// </summary>
    private GameObject _contentClass;
    /// <summary>
    /// 滚动视图
    /// </summary>
    private ScrollRect _scrollView;
    /// <summary>
    /// 滚动组件RectTransform
    /// </summary>
    private RectTransform _rectTransform;
    /// <summary>
    /// 死亡视图
    /// </summary>
    private GameObject _endView;
    /// <summary>
    /// 用于继续滚动视图
    /// </summary>
    private GameObject _scrollContent;
    /// <summary>
    /// 控制视图
    /// </summary>
    private GameObject _ctrlView;
    /// <summary>
    /// 点击过后的选择文本
    /// </summary>
    private GameObject _clicked_Text;
    /// <summary>
    /// 关于点击文本控制
    /// </summary>
    private Text _msgClass_title;
    /// <summary>
    /// Like _msgClass_title, these point into the templates, not the clones, so setting them
    /// changes only what the next clone shows.
    /// </summary>
    private Text _msgClass_content;
    private Text _msgClass_btn_title;
    private Text _msgClass_btn_content;
    private Text _msgClass_btn_yes_text;
    private Text _msgClass_btn_no_text;
    #endregion

    #region 属性数值
    /// <summary>
    /// str
    /// </summary>
    private Text _str;
    /// <summary>
    /// wit
    /// </summary>
    private Text _wit;
    /// <summary>
    /// mag
    /// </summary>
    private Text _mag;
    /// <summary>
    /// fam
    /// </summary>
    private Text _fam;
    /// <summary>
    /// phy
    /// </summary>
    private Text _phy;
    /// <summary>
    /// lick
    /// </summary>
    private Text _lick;
    /// <summary>
    /// agi
    /// </summary>
    private Text _agi;
    /// <summary>
    /// charm
    /// </summary>
    private Text _charm;
    #endregion

    private GameObject _dropDown;

    public GameObject[] Bubble;

    /// <summary>
    /// 游戏结束说明人
    /// </summary>
    private Text _author;

    /// <summary>
    /// Created in OnEnable and filled and opened on death or victory. OnDisable destroys it with
    /// DestroyModal(0).
    /// </summary>
    private ModlUI _Modal;

    /// <summary>
    /// Counts up while alive and returns to zero each time it reaches BannerRefrashTime while
    /// IsBanner is "1". Starting at 15, it meets the threshold on the first frame.
    /// </summary>
    private float delayTime = 15.0f;
    /// <summary>
    /// Filled from DicProfession at death and sent in the death report.
    /// </summary>
    private string DeathProfession = "";
    /// <summary>
    /// Cleared by a death or victory event. Focus and quit saving and the banner timer run only
    /// while it is true.
    /// </summary>
    private bool isLive= true;
    private float BannerRefrashTime = 15.0f;

    /// <summary>
    /// FindObj runs here, before OnEnable, so the component references exist when OnEnable renders
    /// a restored event.
    /// </summary>
    private void Awake()
    {
        FindObj();
        
    }

    private double _resLength;
    private string _res;

    /// <summary>
    /// True when a tap may advance. OnPointerClick clears it and _CdValue, and OnPointCdTime sets
    /// it again after 0.5 s.
    /// </summary>
    private bool _CdFlag;
    private float _CdValue;

    /// <summary>
    /// Whether screen taps advance the story. It is false while a choice card waits, after the run
    /// ends and during the head animation.
    /// </summary>
    private bool _isTouch;

    /// <summary>
    /// The "years" value of the last event rendered by RenderToData.
    /// </summary>
    private int localYears;

    /// <summary>
    /// Resets comingIndex and enables taps, then either restores the saved run or starts a new one.
    /// </summary>
    private void OnEnable()
    {
        GameMgr.Instance.comingIndex = 0;
        _isTouch = true;
        _Modal = GameMgr.Instance.CreateMoeal();
        playingData = LocalDataMgr.Instance.LoadPlayingSaveData();
        TempRemoveId = LocalDataMgr.Instance.LoadTempData();
        if (TempRemoveId == null)
        {
            TempRemoveId = new List<int>();
        }
        if (playingData != null)
        {
            _mainData = JsonMapper.ToObject(playingData.data);
            states = playingData.states;
            PlayerMod.talentId = playingData.talentId;
            PlayerMod.isProfession = playingData.isProfession;
            PlayerMod.site = playingData.site;
            PlayerMod.atYear = playingData.atYear;
            PlayerMod.str = playingData.str;
            PlayerMod.wit = playingData.wit;
            PlayerMod.physique = playingData.physique;
            PlayerMod.fam = playingData.fam;
            PlayerMod.phy = playingData.phy;
            PlayerMod.lick = playingData.lick;
            PlayerMod.agi = playingData.agi;
            PlayerMod.charm = playingData.charm;
            ArithmeticMgr.getNumber = playingData.getNumber;
            // Re-renders the event that was on screen when the game was saved, so a pending choice
            // card reappears with working buttons.
            RanderList(_mainData, states, 1);
            // Makes the next GetData call reinitialise ArithmeticMgr from the saved JSON instead
            // of starting fresh.
            isSaved = 1;
            if (TempRemoveId != null)
            {
                // Drops already shown main events from the restored pool, as GetData does right
                // after showing one.
                for (int i = 0; i < TempRemoveId.Count; i++)
                {
                    ArithmeticMgr.data.Remove(TempRemoveId[i]);
                }
            }
        }
        else
        {
            // No saved run, so a new one starts and its first event is shown.
            GetData();
        }
        //音效播放
        AudioFunc(true);
        // 平滑方法初始化
        GameMgr.Instance.ByChipingLerp();
        // 关闭背景声音
        transform.parent.parent.GetComponent<AudioSource>().Stop();
    }
    /// <summary>
    /// Advances the banner timer while alive and the tap cooldown every frame.
    /// </summary>
    private void Update()
    {
        //玩家存活的情况下
        if (isLive)
        {
            delayTime += Time.deltaTime;
            if(GameMgr.Instance.IsBanner =="1" && delayTime >= BannerRefrashTime)
            {
                delayTime = 0.0f;
            }
        }

        OnPointCdTime();
    }

    /// <summary>
    /// Stops both world tracks, restarts the grandparent's background AudioSource that OnEnable
    /// stopped, and destroys the modal.
    /// </summary>
    private void OnDisable()
    {
        AudioFunc(false);

        transform.parent.parent.GetComponent<AudioSource>().Play();

        _Modal.DestroyModal(0);
    }

    /// <summary>
    /// Saves when the app loses focus while the player is alive. After death or victory the save
    /// has already been overwritten and is not written again.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus && isLive)
        {
            SavedGame();
        }
    }
    private void OnApplicationQuit()
    {
        if (isLive)
        {
            SavedGame();
        }
    }
    /// <summary>
    /// Snapshots the current event JSON, states, PlayerMod attributes, getNumber and world, then
    /// writes them as JSON. The removed ids go separately to TempData.dat.
    /// </summary>
    private void SavedGame()
    {
        // A life begun in this session has no run state yet; the ids it removed so far are kept.
        if (playingData == null)
        {
            playingData = new PlayingData();
        }
        playingData.data = JsonMapper.ToJson(_mainData);
        playingData.states = states;
        playingData.talentId = PlayerMod.talentId;
        playingData.isProfession = PlayerMod.isProfession;
        playingData.site = PlayerMod.site;
        playingData.atYear = PlayerMod.atYear;
        playingData.str = PlayerMod.str;
        playingData.wit = PlayerMod.wit;
        playingData.physique = PlayerMod.physique;
        playingData.fam = PlayerMod.fam;
        playingData.phy = PlayerMod.phy;
        playingData.lick = PlayerMod.lick;
        playingData.agi = PlayerMod.agi;
        playingData.charm = PlayerMod.charm;
        playingData.getNumber = ArithmeticMgr.getNumber;

        playingData.worldIndex = GameMgr.Instance.WorldIndex;
        playingData.worldId = GameMgr.Instance.WORLDID;
        LocalDataMgr.Instance.SavePlayingSaveData(JsonMapper.ToJson(playingData));
        if (TempRemoveId != null)
            LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
    }

    /// <summary>
    /// 查找组件
    /// </summary>
    private void FindObj()
    {
        // The child paths are fixed. If one is missing, Transform.Find returns null and the
        // chained call throws during Awake.
        _titleClass = transform.Find("Title").gameObject;
        _contentClass = transform.Find("Content").gameObject;
        _scrollView = _contentClass.transform.Find("ScrollView").GetComponent<ScrollRect>();
        _rectTransform = _contentClass.transform.Find("ScrollView").GetComponent<RectTransform>();
        _scrollContent = _contentClass.transform.Find("ScrollView/Viewport/Content").gameObject;

        #region 初始化点击文本
        _msgClass_title = _msgClass.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_content = _msgClass.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_title = _msgClass_btn.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_btn_content = _msgClass_btn.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_yes_text = _msgClass_btn.transform.Find("Ctrl/Yes_Btn/Text").GetComponent<Text>();
        _msgClass_btn_no_text = _msgClass_btn.transform.Find("Ctrl/No_Btn/Text").GetComponent<Text>();
        #endregion

        _endView = _contentClass.transform.Find("EndView").gameObject;
        // Btn_2 ends this life and returns to the start state. Btn_1 opens the results panel.
        _endView.transform.Find("Btn_2").GetComponent<Button>().onClick.AddListener(EndBtn);
        _endView.transform.Find("Btn_1").GetComponent<Button>().onClick.AddListener(AnalyseBtn);


        _str = _titleClass.transform.Find("str/Num").GetComponent<Text>();
        _wit = _titleClass.transform.Find("wit/Num").GetComponent<Text>();
        _mag = _titleClass.transform.Find("mag/Num").GetComponent<Text>();
        _fam = _titleClass.transform.Find("fam/Num").GetComponent<Text>();
        _phy = _titleClass.transform.Find("phy/Num").GetComponent<Text>();
        _lick = _titleClass.transform.Find("lick/Num").GetComponent<Text>();
        _agi = _titleClass.transform.Find("agi/Num").GetComponent<Text>();
        _charm = _titleClass.transform.Find("charm/Num").GetComponent<Text>();

    }


    /// <summary>
    /// Plays the click sound, hides both win and lose figures, then clones a results panel under
    /// this UI.
    /// </summary>
    private void AnalyseBtn()
    {
        transform.parent.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();

        GameMgr.Instance.HuManWin.SetActive(false);
        GameMgr.Instance.HuManLose.SetActive(false);
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameObject.Instantiate(_overGame_F, transform);
        }
        else
        {
            GameObject _overGameObj = GameObject.Instantiate(_overGame, transform);
            // WorldIndex 1, 2 and 3 pick sprite indices 0, 1 and 2. World 2 also turns OverText
            // black, and any other value keeps the prefab's own sprites.
            switch (GameMgr.Instance.WorldIndex)
            {
                case 1:
                    _overGameObj.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[0];
                    _overGameObj.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[0];
                    break;
                case 2:
                    _overGameObj.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[1];
                    _overGameObj.transform.Find("OverBg/OverText").GetComponent<Text>().color = Color.black;
                    _overGameObj.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[1];
                    break;
                case 3:
                    _overGameObj.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[2];
                    _overGameObj.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[2];
                    break;
            }
        }
    }

    /// <summary>
    /// Clears every card, bumps comingIndex, resets AllList and hands control back to the start
    /// state.
    /// </summary>
    private void EndBtn()
    {
        transform.parent.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();

        GameMgr.Instance.HuManLose.SetActive(false);
        GameMgr.Instance.HuManWin.SetActive(false);
        // Unity's Destroy is deferred to the end of the frame, so childCount stays fixed while
        // this loop walks every index.
        for (int i = 0; i < _scrollContent.transform.childCount; i++)
        {
            Destroy(_scrollContent.transform.GetChild(i).gameObject);
        }


        GameMgr.Instance.comingIndex++;
        GameMgr.Instance.AllList = 0;//记录是第几次执行
        OpenNext();
    }

    /// <summary>
    /// Destroying this object triggers OnDisable, which restores the background music and destroys
    /// the modal.
    /// </summary>
    private void OpenNext()
    {
        GameMgr.Instance._gameStates = GameStates.Start;
        Destroy(gameObject);
    }

    /// <summary>
    /// //上滚视图  放在协程中才有效果
    /// </summary>
    /// <returns></returns>
    IEnumerator UploadCanvas()
    {
        // Waits for the end of the frame so the layout includes the new card, then tweens the
        // scroll position to 0 (the bottom) over 0.3 s.
        yield return new WaitForEndOfFrame();
        DOTween.To(() => _scrollView.verticalNormalizedPosition, x => _scrollView.verticalNormalizedPosition = x, 0, 0.3f);
        yield return new WaitForEndOfFrame();
        // Trims old cards. With 21 children, children 0 to 9 are destroyed after 0.1 s and 11
        // remain.
        if (_scrollContent.transform.childCount > 20)
        {
            for (int i = 0; i < 10; i++)
            {
                Destroy(_scrollContent.transform.GetChild(i).gameObject, 0.1f);
            }
        }
    }


    //标记当前数据是否为保存的游戏数据
    private int isSaved = 0;
    //玩家数值记录,以及保存
    private int[] states;
    //初始化信息，检测一次是否选过天赋
    private PlayingData playingData;
    /// <summary>
    /// 元数据
    /// </summary>
    private JsonData _mainData;
    /// <summary>
    /// 更改数值
    /// </summary>
    private void GetData()
    {
        //游戏开始
        if (isSaved == 1)
        {
            // Only the first call after a restore takes this branch, because isSaved is reset to 0
            // at the end of the method.
            ArithmeticMgr.AlgStart(JsonMapper.ToObject(playingData.data));
        }
        else
        {
            //判断选择事件是否成功加载
            if (ArithmeticMgr.jsonData == null || ArithmeticMgr.data.Count == 0)
            {
                // The event library is missing or empty. An error UI shows the app version,
                // library version, network reachability and library size. The talent lists are
                // cleared, IsResart is set, and nothing is rendered.
                string content = string.Format("当前版本：{0}\n当前事件库：{1}\n当前网络情况：{2}\n当前事件库大小：{3}kb",
                Application.version, GameMgr.Instance._gameSystem.version, Application.internetReachability.ToString(),
                GameMgr.Instance._gameSystem.xiuXianDataSize);
                GameMgr.Instance.OpenErrorUI("事件库有更新，请更新事件库", content, false);
                GameMgr.Instance.PlayingObj = gameObject;
                TalentList.tempList.Clear();
                TalentList.talentList.Clear();
                GameMgr.Instance.IsResart = 1;
                return;
            }
            ArithmeticMgr.AlgStart();
        }

        // An empty queue renders nothing, so the tap has no visible effect.
        if (ArithmeticMgr.randerList.Count > 0)
        {
            // The event and its states are dequeued as a pair, so randerList and attributeQueue
            // must stay aligned for each event to get its own numbers.
            _mainData = ArithmeticMgr.randerList.Dequeue();
            states = ArithmeticMgr.attributeQueue.Dequeue();
            // ismain 1 is rendered, then its id leaves the pool and is recorded in TempRemoveId so
            // a restored run removes it too. ismain 2 is skipped by recursing for the next event,
            // and any other value is rendered and kept.
            if (int.Parse(_mainData["ismain"].ToString()) == 1)
            {
                RanderList(_mainData, states);
                ArithmeticMgr.data.Remove(int.Parse(_mainData["id"].ToString()));

                TempRemoveId.Add(int.Parse(_mainData["id"].ToString()));
            }
            else if (int.Parse(_mainData["ismain"].ToString()) == 2)
            {
                // Cleared before recursing so the retry calls AlgStart() rather than reloading the
                // saved JSON.
                isSaved = 0;
                GetData();
            }
            else
            {
                RanderList(_mainData, states);
            }
        }
        // Resets the restore flag so later calls take the fresh AlgStart path.
        isSaved = 0;

    }

    /// <summary>
    /// Ids of main events shown in this life. SavedGame persists them to TempData.dat, and death or
    /// victory empties them.
    /// </summary>
    private List<int> TempRemoveId = new List<int>();

    /// <summary>
    /// 渲染列表
    /// </summary>
    /// <param name="data">该次数据</param>
    /// <param name="state">该次数据结果</param>
    private void RanderList(JsonData data, int[] states, int type = 0)
    {
        // Dispatches on the string "type": "0" is an ordinary event, "1" is death and "2" is
        // victory. Any other value renders nothing.
        switch (data["type"].ToString())
        {
            case "0":
                RenderToData(data, states, type);
                break;
            //判断死亡
            case "1":
                // Shrinks the scroll view from the bottom (left 50, bottom 150) before the end
                // view is shown.
                _rectTransform.offsetMin = new Vector2(50.0f, 150.0f);

                // Overwrites the saved run with an empty string and writes an emptied id list, so
                // the finished life is not resumed from these files.
                LocalDataMgr.Instance.SavePlayingSaveData("");

                if (TempRemoveId != null)
                {
                    TempRemoveId.Clear();
                    LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                }
                Debug.Log("玩家死亡，游戏结束");
                // With isLive false, focus loss and quit no longer save, so the cleared save stays
                // cleared.
                isLive = false;
                DeathProfession = DicProfession.FindProfessionDic(PlayerMod.isProfession);
                Dictionary<string, string> DeathProfessionDic = new Dictionary<string, string>() { };
                // Picks the analytics key in this order: test package, new fantasy scene,
                // WHICHWORLD 1. Otherwise the "xiuxian" key gets the fixed value "mofaDie" instead
                // of the profession.
                if (GameMgr.Instance.isTestPackage)
                {
                    DeathProfessionDic["tapTest"] = DeathProfession;
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    DeathProfessionDic["mofa"] = DeathProfession;
                }
                else if(GameMgr.Instance.WHICHWORLD == 1) {
                    DeathProfessionDic["xiuxian"] = DeathProfession;
                }
                else {
                    DeathProfessionDic["xiuxian"] = "mofaDie";
                }
                UmengMgr.Instance.PlayerDeadType(DeathProfessionDic);

                TalentList.tempList.Clear();
                TalentList.talentList.Clear();

                // Renders the death event's card first, then shows the lose figure and end view.
                // _isTouch false stops taps from advancing.
                RenderToData(data, states, type);
                GameMgr.Instance.HuManLose.SetActive(true);
                _isTouch = false;
                _endView.SetActive(true);
                _endView.transform.Find("Btn_1").gameObject.SetActive(true);

                // The results data take the age from PlayerMod.atYear and the text from the
                // event's "tag".
                OverGameSc.age = PlayerMod.atYear;
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = false;

                // Invoke calls by name, so the string must match OffHuManEnd. The lose figure
                // hides after 2.5 s.
                Invoke("OffHuManEnd", 2.5f);
                StartCoroutine(UploadCanvas());

                // The modal shows the event's tag as its title and ArithmeticMgr.getNumber as its
                // content.
                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                _Modal.OpenModal();

                // PlayingNum counts finished lives up to 5 and is persisted after each increment.
                // At 5 it stops changing.
                if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                {
                    GameMgr.Instance.choseWorldData.PlayingNum += 1;
                    LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                }
                GameMgr.Instance.CurXiuTalentsList.Clear();
                GameMgr.Instance.CurMagTalentsList.Clear();

                break;
            //判断胜利
            case "2":
                // The victory path mirrors death, but sends no analytics report and shows the win
                // figure.
                _rectTransform.offsetMin = new Vector2(50.0f, 150.0f);
                isLive = false;
                Debug.Log("胜利，游戏结束");

                LocalDataMgr.Instance.SavePlayingSaveData("");
                if (TempRemoveId != null)
                {
                    TempRemoveId.Clear();
                    LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                }

                LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));

                // Victory takes its age from the event's own "years" field rather than
                // PlayerMod.atYear.
                OverGameSc.age = int.Parse(data["years"].ToString());
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = true;

                TalentList.tempList.Clear();
                TalentList.talentList.Clear();

                RenderToData(data, states, type);
                GameMgr.Instance.HuManWin.SetActive(true);
                _isTouch = false;
                _endView.SetActive(true);
                _endView.transform.Find("Btn_1").gameObject.SetActive(true);

                // Invoke calls by name, so the string must match OffHuMan.
                Invoke("OffHuMan", 2.5f);
                StartCoroutine(UploadCanvas());


                // 弹窗

                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                _Modal.OpenModal();


                if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                {
                    GameMgr.Instance.choseWorldData.PlayingNum += 1;
                    LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                }
                GameMgr.Instance.CurXiuTalentsList.Clear();
                GameMgr.Instance.CurMagTalentsList.Clear();
                break;
        }
    }

    /// <summary>
    /// 渲染数据		播放结束
    /// </summary>
    /// <param name="data"></param>
    /// <param name="state"></param>
    private void RenderToData(JsonData data, int[] state, int type = 0)
    {
        // A null event returns before any card or readout changes.
        if (data == null)
        { //判断界限
            return;
        }

        // A choice card is built only when both "yes" and "no" are non-empty. If either is empty,
        // a plain card is used.
        if (data["yes"].ToString().Equals("") || data["no"].ToString().Equals(""))
        {
            //就是世界标题显示
            if (int.Parse(data["pid"].ToString()) != GameMgr.Instance.WORLDID)
            {
                _msgClass_title.text = "";
            }
            else
            {
                _msgClass_title.text = string.Format("{0}岁：", PlayerMod.atYear);
            }
            //改写数据
            _msgClass_content.text = data["content"].ToString();
            // Cloned after the texts are set, so the copy shows them. The MsgClassBtnCtrl on the
            // clone holds the author widgets.
            MsgClassBtnCtrl mMsgClassBtnCtrl = GameObject.Instantiate(_msgClass, _scrollContent.transform).GetComponent<MsgClassBtnCtrl>();
            // A non-empty author shows the id, the author line and the like and dislike counts.
            // Otherwise the _has block is hidden.
            if (data["author"].ToString() != "")
            {
                mMsgClassBtnCtrl._id = int.Parse(data["id"].ToString());
                mMsgClassBtnCtrl._has.gameObject.SetActive(true);
                mMsgClassBtnCtrl._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                mMsgClassBtnCtrl._disLikeNum.text = data["dislike"].ToString();
                mMsgClassBtnCtrl._likeNum.text = data["like"].ToString();
            }
            else
            {
                mMsgClassBtnCtrl._has.gameObject.SetActive(false);
            }
        }
        else
        {
            // Taps are blocked until Yes or No is pressed.
            _isTouch = false;
            //就是世界标题显示
            if (int.Parse(data["pid"].ToString()) != GameMgr.Instance.WORLDID)
            {
                _msgClass_btn_title.text = "";
            }
            else
            {
                _msgClass_btn_title.text = string.Format("{0}岁：", PlayerMod.atYear);
            }
            //改写数据

            _msgClass_btn_content.text = data["content"].ToString();
            // Labels keep only the text before the first '-'. For example, "A-B" shows "A", and a
            // label with no '-' shows whole.
            string[] yes_Text = data["yes"].ToString().Split('-');
            string[] no_Text = data["no"].ToString().Split('-');
            _msgClass_btn_yes_text.text = yes_Text[0];
            _msgClass_btn_no_text.text = no_Text[0];

            GameObject _newObj = GameObject.Instantiate(_msgClass_btn, _scrollContent.transform);

            MsgClassBtnCtrl mMsgClassBtnCtrl = _newObj.GetComponent<MsgClassBtnCtrl>();
            if (data["author"].ToString() != "")
            {
                mMsgClassBtnCtrl._id = int.Parse(data["id"].ToString());
                mMsgClassBtnCtrl._has.gameObject.SetActive(true);
                mMsgClassBtnCtrl._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                mMsgClassBtnCtrl._disLikeNum.text = data["dislike"].ToString();
                mMsgClassBtnCtrl._likeNum.text = data["like"].ToString();
            }
            else
            {
                mMsgClassBtnCtrl._has.gameObject.SetActive(false);
            }


            // Listeners go on the clone, and _ctrlView and _clicked_Text now point to this newest
            // card, which ClickBtnYes and ClickBtnNo toggle.
            _newObj.transform.Find("Ctrl/Yes_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnYes);
            _newObj.transform.Find("Ctrl/No_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnNo);
            _ctrlView = _newObj.transform.Find("Ctrl").gameObject;
            _clicked_Text = _newObj.transform.Find("Clicked_Text").gameObject;
            _ctrlView.SetActive(true);
            _clicked_Text.SetActive(false);
        }

        // The readouts use the states field, which GetData or OnEnable set just before the call.
        // Indices 0 to 7 map to str, wit, mag, fam, phy, lick, agi, charm.
        localYears = int.Parse(data["years"].ToString());
        _str.text = states[0].ToString();
        _wit.text = states[1].ToString();
        _mag.text = states[2].ToString();
        _fam.text = states[3].ToString();
        _phy.text = states[4].ToString();
        _lick.text = states[5].ToString();
        _agi.text = states[6].ToString();
        _charm.text = states[7].ToString();
        StartCoroutine(UploadCanvas());

        // A picture value that is present and neither "0" nor empty is parsed and passed to
        // BaiLuoZhuFunc.
        if (data["picture"] != null && data["picture"].ToString() != "0" && data["picture"].ToString() != "")
        {
            BaiLuoZhuFunc(int.Parse(data["picture"].ToString()), data);
        }
    }

    //Click
    private void ClickBtnYes()
    {
        // Stores the choice in ArithmeticMgr.playerChose before Click asks for the next event, and
        // replaces the buttons with the chosen label.
        ArithmeticMgr.playerChose = true;
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        // _mainData still holds the event of this choice card, because taps stay blocked while the
        // card waits.
        string[] yes_Text = _mainData["yes"].ToString().Split('-');
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = yes_Text[0];
        StartCoroutine(Click());
        _isTouch = true;
    }

    /// <summary>
    /// Mirror of ClickBtnYes, storing false and showing the part of the "no" label before its first
    /// '-'.
    /// </summary>
    private void ClickBtnNo()
    {
        ArithmeticMgr.playerChose = false;
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        string[] no_Text = _mainData["no"].ToString().Split('-');
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = no_Text[0];
        StartCoroutine(Click());
        _isTouch = true;
    }


    /// <summary>
    /// Yields one frame, then calls GetData, so the next event is rendered in a later frame than
    /// the button click.
    /// </summary>
    private IEnumerator Click()
    {
        yield return 1;
        GetData();
    }

    /// <summary>
    /// Advances only when taps are allowed and the cooldown has passed, then restarts the cooldown,
    /// so a tap can advance at most once every 0.5 s. Yes and No presses go through Click and skip
    /// this cooldown.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isTouch)
        {
            if (_CdFlag)
            {
                GetData();
                _CdFlag = false;
                _CdValue = 0.0f;
            }
        }
    }

    /// <summary>
    /// At 60 fps, about 0.0167 s is added per frame, so the flag returns after about 31 frames,
    /// when the total first exceeds 0.5.
    /// </summary>
    private void OnPointCdTime()
    {
        if (!_CdFlag)
        {
            _CdValue += Time.deltaTime;
            if (_CdValue > 0.5f)
            {
                _CdFlag = true;
            }
        }
    }

    /// <summary>
    /// Run by Invoke 2.5 s after victory.
    /// </summary>
    private void OffHuMan()
    {
        GameMgr.Instance.HuManWin.SetActive(false);
    }

    /// <summary>
    /// Run by Invoke 2.5 s after death.
    /// </summary>
    private void OffHuManEnd()
    {
        GameMgr.Instance.HuManLose.SetActive(false);
    }


    /// <summary>
    /// 判断白洛竹是否出现
    /// </summary>
    /// <param name="bai"></param>
    /// <param name="data"></param>
    private void BaiLuoZhuFunc(int bai, JsonData data)
    {
        // Picture 1 spawns the head animation, picture 2 only logs, and any other number does
        // nothing.
        switch (bai)
        {
            //白洛竹出现
            case 1:
                BaiFunc(data);
                break;
            case 2:
                Debug.Log("2觉醒白洛竹");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clones HeadAnim under this UI and blocks taps. A plain event unblocks them after 3.5 s
    /// through OffTouch, and a choice event stays blocked until a button press.
    /// </summary>
    private void BaiFunc(JsonData data)
    {
        GameObject.Instantiate(GameMgr.Instance.HeadAnim, transform);
        _isTouch = false;
        if (data["yes"].ToString().Equals("") || data["no"].ToString().Equals(""))
        {
            Invoke("OffTouch", 3.5f);
        }
        else
        {
            _isTouch = false;
        }
    }

    /// <summary>
    /// Run by Invoke from BaiFunc to allow taps again.
    /// </summary>
    private void OffTouch()
    {
        _isTouch = true;
    }


    /// <summary>
    /// When playing, WorldIndex 1 starts MofaAudio and any other index starts XiuXianAudio. When
    /// stopping, both are stopped. Paths are relative to the great-grandparent transform.
    /// </summary>
    private void AudioFunc(bool isplay)
    {
        if (isplay)
        {
            if (GameMgr.Instance.WorldIndex == 1)
            {
                transform.parent.parent.parent.Find("Audio/MofaAudio").GetComponent<AudioSource>().Play();
            }
            else
            {
                transform.parent.parent.parent.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            transform.parent.parent.parent.Find("Audio/MofaAudio").GetComponent<AudioSource>().Stop();
            transform.parent.parent.parent.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Stop();
        }
    }

}
