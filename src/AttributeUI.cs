/*
 * Runs the attribute allocation panel. A pool of free points is spent on four stats, and each
 * stat's floor comes from the player's saved attributes; when the life starts, the chosen stats
 * and talents are copied into PlayerMod. Awake finds the talent row container, OnEnable fills it
 * one row at a time from a coroutine and rebases the stats on the saved floors, and Start finds
 * the controls and wires the buttons. Every frame, Update repeats any held +/- button and then
 * redraws the numbers. The back and enter buttons destroy the talent rows and clear TalentList's
 * locked list before leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class AttributeUI : MonoBehaviour
{
    private Button watchAbs;
    private Button enter;

    private Button distributed;

    private Button back;


    private ButtonLongPress powerMin;

    private ButtonLongPress powerAdd;

    private ButtonLongPress witMin;

    private ButtonLongPress witAdd;

    private ButtonLongPress physiqueMin;

    private ButtonLongPress physiqueAdd;

    private ButtonLongPress famMin;

    private ButtonLongPress famAdd;


    private Text canAttNumber;

    private Text powerNumber;

    private Text witNumber;

    private Text physiqueNumber;

    private Text famNumber;

    //可用属性点数
    private int everyAtt;

    /// <summary>
    /// Current stat totals shown on the panel. The +/- handlers never take a stat below its
    /// matching exp* floor.
    /// </summary>
    private int power;

    private int wit;

    private int physique;

    private int fam;

    //计数
    private int intdist;
    /// <summary>
    /// judP..judF hold the floors from before the latest SendData call, so the change in each floor
    /// can be applied to the current stat.
    /// </summary>
    private int judP;
    private int judW;
    private int judQ;
    private int judF;
    /// <summary>
    /// Saved attribute floors. The minus handlers stop at these, and Distributed rebuilds each stat
    /// as its floor plus a random share of the pool.
    /// </summary>
    private int expPower;
    private int expWit;
    private int expPhysique;
    private int expFamily;

    [SerializeField]
    public GameObject BtnClass;

    /// <summary>
    /// Reused for whichever talent row the list coroutines created last.
    /// </summary>
    private GameObject _temp;

    private Transform _content;

    /// <summary>
    /// Prefab placed under this panel's parent by GoToNextPage when moving on.
    /// </summary>
    public GameObject _cutToUi;

    private float delayTime;

    private TalentObjData _talentData;
    /// <summary>
    /// Unity calls Awake before the first OnEnable, so _content is already found when the list
    /// coroutines start parenting rows under it.
    /// </summary>
    private void Awake()
    {
        _content = transform.Find("Mask/TalentList/Viewport/Content");
    }
    void Start()
    {
        FindObj();
        // Unity calls OnEnable before Start, so the first SendData has already run. Start runs
        // once, so later re-enables keep the current pool instead of resetting it to 20.
        everyAtt = 20;
    }
    
    private void Update()
    {
        // Held buttons are applied before redrawing, so the text drawn this frame already includes
        // this frame's change.
        LongPressFunc();
        RanderPage();
    }
    
    private void OnEnable()
    {
        // An AllList value of 1 shows every talent in talentList; any other value shows only the
        // picked talents in tempList. EnterLife checks the same flag, so the ids it sends match
        // the rows shown here.
        if (GameMgr.Instance.AllList == 1)
        {
            StartCoroutine(RenderAllList());
        }
        else
        {
            StartCoroutine(RanderList());
        }
        GameMgr.Instance.ByChipingLerp();
        // Rebases the stats on the saved floors each time the panel is shown.
        SendData();
    }
    
    //渲染属性界面
    private void RanderPage()
    {
        canAttNumber.text = $"可用属性：{everyAtt}";
        powerNumber.text = $"{power}";
        witNumber.text = $"{wit}";
        physiqueNumber.text = $"{physique}";
        famNumber.text = $"{fam}";
    }
    
    //保存属性数据
    private void SendData()
    {
        // Keep the old floors before reading the new ones from the save data.
        judP = this.expPower;
        judW = this.expWit;
        judQ = this.expPhysique;
        judF = this.expFamily;

        this.expPower = GameMgr.Instance.playerSaveData.powerAtt;
        this.expWit = GameMgr.Instance.playerSaveData.wisdomAtt;
        this.expPhysique = GameMgr.Instance.playerSaveData.physiqueAtt;
        this.expFamily = GameMgr.Instance.playerSaveData.familyAtt;

        // When a floor changes, the stat moves by the same amount, so the points spent above the
        // floor are kept. For example, if the floor goes from 0 to 3 while power is 5, power
        // becomes 8, still 5 above its floor. On the first call the old floors are 0.
        if (judP != this.expPower)
        {
            this.power = this.power + this.expPower - judP;
            judP = this.expPower;
        }
        if (judW != this.expWit)
        {
            this.wit = this.wit + this.expWit - judW;
            judW = this.expWit;
        } 
        if (judQ != this.expPhysique)
        {
            this.physique = this.physique + this.expPhysique - judQ;
            judQ = this.expPhysique;
        } 
        if (judF != this.expFamily)
        {
            this.fam = this.fam + this.expFamily - judF;
            judF = this.expFamily;
        } 
    }
    
    //查找Obj
    private void FindObj()
    {
        enter = transform.Find("IntoLife/IntoLifeBtn").GetComponent<Button>();

        // There are two panel layouts. The new fantasy world scene uses the Box/Attribute/Content
        // paths, and the other scene uses the Title and AttributeBg paths. In both layouts the
        // physique stat is bound to the nodes named magic.
        if (GameMgr.Instance.IsNewFantasyWorldScene()) {
            back = transform.Find("Box/Back").GetComponent<Button>();
        }
        else
        {
            back = transform.Find("Title/Back").GetComponent<Button>();
        }

        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            canAttNumber = transform.Find("Attribute/TitleBox/Im_lift/CanAttT").GetComponent<Text>();
            distributed = transform.Find("Attribute/TitleBox/RandomAttBtn").GetComponent<Button>();
            powerNumber = transform.Find("Attribute/Content/power/right/NumBg/Text").GetComponent<Text>();
            witNumber = transform.Find("Attribute/Content/wit/right/NumBg/Text").GetComponent<Text>();
            physiqueNumber = transform.Find("Attribute/Content/magic/right/NumBg/Text").GetComponent<Text>();
            famNumber = transform.Find("Attribute/Content/fam/right/NumBg/Text").GetComponent<Text>();
            powerMin = transform.Find("Attribute/Content/power/right/Btn_min").GetComponent<ButtonLongPress>();
            powerAdd = transform.Find("Attribute/Content/power/right/Btn_add").GetComponent<ButtonLongPress>();
            witMin = transform.Find("Attribute/Content/wit/right/Btn_min").GetComponent<ButtonLongPress>();
            witAdd = transform.Find("Attribute/Content/wit/right/Btn_add").GetComponent<ButtonLongPress>();
            physiqueMin = transform.Find("Attribute/Content/magic/right/Btn_min").GetComponent<ButtonLongPress>();
            physiqueAdd = transform.Find("Attribute/Content/magic/right/Btn_add").GetComponent<ButtonLongPress>();
            famMin = transform.Find("Attribute/Content/fam/right/Btn_min").GetComponent<ButtonLongPress>();
            famAdd = transform.Find("Attribute/Content/fam/right/Btn_add").GetComponent<ButtonLongPress>();
        }
        else
        {
            distributed = transform.Find("Attribute/AttributeBg/CanAttribute/Im_right/RandomAttBtn").GetComponent<Button>();
            canAttNumber = transform.Find("Attribute/AttributeBg/CanAttribute/Im_lift/CanAttT").GetComponent<Text>();
            powerNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
            witNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
            physiqueNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
            famNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
            powerMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
            powerAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
            witMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
            witAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
            physiqueMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
            physiqueAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
            famMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
            famAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
        }

        // Listeners are added once, from Start. A click runs its handler once; holding a button is
        // repeated by LongPressFunc.
        powerMin.onClick.AddListener(PowerMin);
        powerAdd.onClick.AddListener(PowerAdd);
        witMin.onClick.AddListener(WitMin);
        witAdd.onClick.AddListener(WitAdd);
        physiqueMin.onClick.AddListener(PhysiMin);
        physiqueAdd.onClick.AddListener(PhysiAdd);
        famMin.onClick.AddListener(FamMin);
        famAdd.onClick.AddListener(FamAdd);
        distributed.onClick.AddListener(Distributed);
        back.onClick.AddListener(BackTo);
        enter.onClick.AddListener(EnterLife);
    }

    /// <summary>
    /// Totals the free points plus every point spent above the floors, which is the whole pool
    /// Distributed can hand out. For example, everyAtt 12 with power 8 over floor 3 and wit 4 over
    /// floor 1 gives 12 + 5 + 3 = 20.
    /// </summary>
    private void memoryAtt()
    {
        intdist = everyAtt + power - expPower + wit - expWit + physique - expPhysique + fam - expFamily;
    }

    //随机分配属性点
    private void Distributed()
    {
        transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
        memoryAtt();
        everyAtt = intdist;
        // Integer Random.Range excludes the upper bound, so power gets 0 to pool-1, and Range(0,0)
        // gives 0. With a pool of 20: power takes 7 (13 left), wit takes 5 (8 left), physique
        // takes 2 (6 left).
        int powerAtt = UnityEngine.Random.Range(0, everyAtt);
        this.power = expPower + powerAtt;
        everyAtt -= powerAtt;
        int witAtt = UnityEngine.Random.Range(0, everyAtt);
        this.wit = expWit + witAtt;
        everyAtt -= witAtt;
        int physiqueAtt = UnityEngine.Random.Range(0, everyAtt);
        this.physique = expPhysique + physiqueAtt;
        everyAtt -= physiqueAtt;
        // Family takes whatever is left, so everyAtt always ends at 0 and no point is lost.
        int famAtt = everyAtt;
        this.fam = expFamily + famAtt;
        everyAtt -= famAtt;
    }

    //长按转换逻辑
    private void LongPressFunc()
    {
        // Each ButtonLongPress whose onPress flag is set runs its handler once per frame. Holding
        // a button therefore moves a point every frame until the pool or the floor stops it.
        if (powerMin.onPress)  PowerMin();
        if (powerAdd.onPress)  PowerAdd();
        if (witMin.onPress)    WitMin();
        if (witAdd.onPress)    WitAdd();
        if (physiqueMin.onPress)  PhysiMin();
        if (physiqueAdd.onPress)  PhysiAdd();
        if (famMin.onPress)  FamMin();
        if (famAdd.onPress)  FamAdd();
    }

    //魔门教+
    private void FamAdd()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // The sound plays on every call, even when nothing moves. A point is added only while the
        // pool is non-empty, which keeps everyAtt from going below 0.
        if (everyAtt != 0)
        {
            fam++;
            everyAtt--;
        } 
    }
    
    //魔门教-
    private void FamMin()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // A point is taken back only while the stat is above its saved floor, and it returns to
        // the pool. The pool plus the points above the floors therefore stays constant.
        if (fam != expFamily)
        {
            fam--;
            everyAtt++;
        }   
    }
    
    //道+
    private void PhysiAdd()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamAdd, applied to physique.
        if (everyAtt != 0)
        {
            physique++;
            everyAtt--;
        }
    }
    
    //道-
    private void PhysiMin()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamMin, applied to physique and its floor.
        if (physique != expPhysique)
        {
            physique--;
            everyAtt++;
        }
    }

    //魔道+
    private void WitAdd()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamAdd, applied to wit.
        if (everyAtt != 0)
        {
            wit++;
            everyAtt--;
        }
    }
    
    //魔道-
    private void WitMin()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamMin, applied to wit and its floor.
        if (wit != expWit)
        {
            wit--;
            everyAtt++;
        }
    }

    //玄幻+
    private void PowerAdd()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamAdd, applied to power.
        if (everyAtt != 0)
        {
            power++;
            everyAtt--;
        }
    }

    //玄幻-
    private void PowerMin()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // Same rule as FamMin, applied to power and its floor.
        if (power != expPower)
        {
            power--;
            everyAtt++;
        }
    }

    private void BackTo()
    {
        transform.parent.parent.Find("Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
        GameMgr.Instance._gameStates= Utility.GameStates.Talent;
        // Unity's Destroy is deferred until the end of the frame, so childCount stays fixed while
        // this loop walks the indices.
        for (int i = 0; i < _content.childCount; i++)
        {
            Destroy(_content.GetChild(i).gameObject);
        }
        // Unlike GoToNextPage, this also clears tempList, so going back drops the talents picked
        // earlier.
        TalentList.tempList.Clear();
        TalentList.lockedTalentList.Clear();
    }
    
    private void EnterLife()
    {
        transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play();
        // The page switch and world setup run before PlayerMod is filled below.
        GoToNextPage();
        ThreadAgl.StartThrAgl(GameMgr.Instance.WORLDPLAYDATA);
        //属性和天赋列表
        PlayerMod.isProfession = 0;
        PlayerMod.talentId.Clear();
        PlayerMod.str = power;
        PlayerMod.wit = wit;
        PlayerMod.physique = physique;
        PlayerMod.fam = fam;
        // These four stats have no controls on this panel, so they start at 0.
        PlayerMod.phy = 0;
        PlayerMod.lick = 0;
        PlayerMod.agi = 0;
        PlayerMod.charm = 0;

        // Talent ids come from the same list OnEnable rendered: talentList when AllList is 1,
        // otherwise tempList.
        if (GameMgr.Instance.AllList == 1)
        {
            for (int i = 0; i < TalentList.talentList.Count; i++)
            {
                PlayerMod.talentId.Add(TalentList.talentList[i].id);
            }
        }
        else
        {
            for (int i = 0; i < TalentList.tempList.Count; i++)
            {
                PlayerMod.talentId.Add(TalentList.tempList[i]._id);
            }
        }
        //幻境画面切换统计
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The analytics start event is keyed by which world scene is active.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            param["mofa"] = "start";
        }
        else
        {
            param["xiuxian"] = "start";
        }
        UmengMgr.Instance.StartGame(param);

        // A non-zero role talent is added after the listed talents.
        if (GameMgr.Instance.RoleTalent != 0)
        {
            PlayerMod.talentId.Add(GameMgr.Instance.RoleTalent);
        }
    }

    public void GoToNextPage(bool isSaved = false)
    {
        // WorldIndex must be set before the page switch.
        WorldIndex(GameMgr.Instance.WORLDID);

        Instantiate(_cutToUi, transform.parent.transform);
        TalentUI talentUI;
        // The talent page name depends on the scene: TalentPage_F in the new fantasy world,
        // TalentPage otherwise.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            talentUI = transform.parent.Find("TalentPage_F").GetComponent<TalentUI>();
        }
        else
        {
            talentUI = transform.parent.Find("TalentPage").GetComponent<TalentUI>();
        }
        // Resets the talent page for the next run.
        talentUI.ClearUI();
        //清除奖惩天赋
        if (_content != null && _content.childCount != 0)
        {
            for (int i = 0; i < _content.childCount; i++)
            {
                Destroy(_content.GetChild(i).gameObject);
            }
        }
        //清除锁定天赋
        TalentList.lockedTalentList.Clear();
    }

    private void WorldIndex(int id)
    {
        // Integer division keeps the leading digits of the world id; for example, 3001002 /
        // 1000000 gives 3. In the new fantasy world scene the index is always set to 1 instead.
        int index = id / 1000000;//世界ID
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.WorldIndex = 1;

        }
        else
        {
            GameMgr.Instance.WorldIndex = index;
        }
    }

    /// <summary>
    /// 渲染天赋列表
    /// </summary>
    IEnumerator RanderList()
    {
        // Each row waits 0.1 seconds, so rows appear one by one. An empty tempList creates no
        // rows.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < TalentList.tempList.Count; i++)
        {
            _temp = Instantiate(BtnClass, _content);
            _temp.AddComponent<TalentScripts>();
            _talentData = _temp.AddComponent<TalentObjData>();
            _talentData._rarity = TalentList.tempList[i]._rarity;
            _talentData._lable = TalentList.tempList[i]._lable;
            _talentData._isClick = false;
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    //随机界面填充完整的List
    IEnumerator RenderAllList()
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < TalentList.talentList.Count; i++)
        {
            _temp = Instantiate(BtnClass, _content);
            _temp.AddComponent<TalentScripts>();
            _talentData = _temp.AddComponent<TalentObjData>();
            // This list's weight is used as the row's rarity, and the label is built as name
            // followed by its content in full-width brackets.
            _talentData._rarity = TalentList.talentList[i].weight;
            _talentData._lable = $"{TalentList.talentList[i].name}（{TalentList.talentList[i].content}）";
            _talentData._isClick = false;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
