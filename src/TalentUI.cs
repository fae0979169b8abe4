/*
 * Runs the talent draw page: each enable builds one TalentObjData row per entry in
 * TalentList.talentList, loads the saved refresh and ad counters, and subscribes to ad and music
 * events, which disable undoes while saving the counters. Update enables Submit only at exactly
 * three picks and disables the ad buttons once AllList is 1. A refresh spends one of
 * _upDateAdCount, keeps locked picks and rebuilds the other rows; at zero the ad button offers a
 * grant of refreshes that grows with _getUpdateAd. A 1.5-second timer gates Back, the all-talents
 * ad and refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;

/// <summary>
/// 天赋抽取界面
/// </summary>
public class TalentUI : MonoBehaviour
{
    public GameObject BtnClass;
    /// <summary>
    /// 提交按钮
    /// </summary>
    private GameObject _submit;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private GameObject _back;
    /// <summary>
    /// 广告获取全部按钮
    /// </summary>
    private GameObject _adBtn;
    /// <summary>
    /// 内容父级
    /// </summary>
    private Transform _content;

    private bool isShowBtn = true;
    /// <summary>
    /// 数字资源
    /// </summary>
    public Sprite[] _numImage;
    /// <summary>
    /// Scratch references to the row being built by InvekInitList.
    /// </summary>
    private GameObject _temp;

    private TalentObjData _talentData;

    /// <summary>
    /// The refresh button, the watch-ad-for-refreshes button and the end button; GetTalentsCount
    /// and RanderGetTalentsCount decide which one shows.
    /// </summary>
    private GameObject _upDataAdObj, _getTalentsObj, _noAdv;

    /// <summary>
    /// Refreshes left, and the ad-reward counter that sets the size of the next grant; both are
    /// saved to playerSaveData.
    /// </summary>
    private int _upDateAdCount, _getUpdateAd;

    private Button _upDataAdBtn, _getTalentsBtn;

    private GameObject Box_1, Box_2;

    private Image Box_1_num_shi, Box_1_num_ge, Box_2_num_shi, Box_2_num_ge;

    /// <summary>
    /// Grant size worked out by RanderGetTalentsCount and applied when the refresh ad reports
    /// success.
    /// </summary>
    private int SelfTalentsUpdateCount;

    /// <summary>
    /// _CdFlag turns true once _CdValue passes 1.5 s; the gated buttons do nothing until then.
    /// </summary>
    private bool _CdFlag;

    private float _CdValue;

    /// <summary>
    /// 1 for the all-talents ad, 2 for the refresh ad; both Stimulate handlers check it to act only
    /// on their own ad.
    /// </summary>
    private int AdType;
    /// <summary>
    /// Lock quota copied into every row; set by LocalTanlentNum from RoleSSRTalent.
    /// </summary>
    private int lockTalentNum;

    void Awake()
    {
        // Found before FindObj so RenderList and ClearUI have the row parent from the first
        // enable.
        _content = transform.Find("Mask/Canvas/TalentList/Viewport/Content");
        FindObj();
    }
    void OnEnable()
    {
        // Resetting the timer on every enable makes the gated buttons wait 1.5 s after the page
        // opens.
        _CdFlag = false;
        _CdValue = 0;
        RenderList();
        GameMgr.Instance.ByChipingLerp();
        GetTalentsCount();
        // Both handlers share one event, and subscribing here with matching removals in OnDisable
        // keeps one copy each per opening.
        EventSystems.Stimulate += AllTalentFunc;
        EventSystems.Stimulate += GetTalentsCountCallback;
        EventSystems.IsPlayBgm += IOSBgmCtrl;
        // Though called after RenderList, this runs before any row is built, since the fill
        // coroutine waits 0.1 s before its first row.
        if(!GameMgr.Instance.IsNewFantasyWorldScene())
            LocalTanlentNum();
    }

    /// <summary>
    /// Stops or plays the AudioSource on GameMgr's Canvas child according to the flag from
    /// IsPlayBgm.
    /// </summary>
    public void IOSBgmCtrl(bool isMust)
    {
        Debug.Log(isMust);
        if (isMust == false)
            GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Stop();
        else
            GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Play();
    }

    double _resLength;
    string res;
    // Update is called once per frame
    void Update()
    {
        OnPointCdTime();
        // Submit needs exactly three picks; more or fewer leaves it disabled.
        if (TalentList.tempList.Count == 3)
        {
            _submit.GetComponent<Button>().interactable = true;
        }
        else
        {
            _submit.GetComponent<Button>().interactable = false;
        }

        // AllList is set to 1 once the all-talents ad succeeds, which disables both ad buttons
        // from then on.
        if (GameMgr.Instance.AllList == 1)
        {
            _upDataAdBtn.interactable = false;
            _getTalentsBtn.interactable = false;
        }
        else
        {
            _upDataAdBtn.interactable = true;
            _getTalentsBtn.interactable = true;
        }
    }
    void OnDisable()
    {
        ClearUI();
        // The fill stops with the page, so it adds nothing after the clean-up; the next opening
        // fills the list anew.
        if (_fill != null)
        {
            GameMgr.Instance.StopCoroutine(_fill);
        }

        EventSystems.Stimulate -= AllTalentFunc;
        EventSystems.Stimulate -= GetTalentsCountCallback;
        EventSystems.IsPlayBgm -= IOSBgmCtrl;
        // Counters are written back on disable, pause and quit so refreshes left and grants earned
        // persist.
        GameMgr.Instance.playerSaveData.upDateTalentsCount = _upDateAdCount;
        GameMgr.Instance.playerSaveData.getTalentsCount = _getUpdateAd;
        LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            GameMgr.Instance.playerSaveData.upDateTalentsCount = _upDateAdCount;
            GameMgr.Instance.playerSaveData.getTalentsCount = _getUpdateAd;
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
        }
    }
    private void OnApplicationQuit()
    {
        GameMgr.Instance.playerSaveData.upDateTalentsCount = _upDateAdCount;
        GameMgr.Instance.playerSaveData.getTalentsCount = _getUpdateAd;
        LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
    }
    /// <summary>
    /// 找到组件
    /// </summary>
    void FindObj()
    {
        _adBtn = transform.Find("Bottom/GetTalents").gameObject;
        _upDataAdObj = transform.Find("Bottom/UpDataTalents").gameObject;
        _getTalentsObj = transform.Find("Bottom/GetTalentsCount").gameObject;
        _noAdv = transform.Find("Bottom/EndBtn").gameObject;
        Box_1 = _upDataAdObj.transform.Find("Box").gameObject;
        Box_2 = _getTalentsObj.transform.Find("Box").gameObject;
        _submit = transform.Find("Bottom/Submit").gameObject;
        // The back button sits under a different parent in each layout.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            _back = transform.Find("Box/Back").gameObject;
        }
        else
        {
            _back = transform.Find("Title/Back").gameObject;
        }
        _submit.GetComponent<Button>().onClick.AddListener(SubmitBtn);
        _back.GetComponent<Button>().onClick.AddListener(BackTo);
        _adBtn.GetComponent<Button>().onClick.AddListener(AdBtn);
        // Tens and ones digit images for the two counters; RanderUpdateTalents and
        // RanderGetTalentsCount fill them.
        Box_1_num_shi = Box_1.transform.Find("TextBox_2/Num/Shi").GetComponent<Image>();
        Box_1_num_ge = Box_1.transform.Find("TextBox_2/Num/Ge").GetComponent<Image>();
        Box_2_num_shi = Box_2.transform.Find("TextBox/Num/Shi").GetComponent<Image>();
        Box_2_num_ge = Box_2.transform.Find("TextBox/Num/Ge").GetComponent<Image>();

        _upDataAdBtn = _upDataAdObj.GetComponent<Button>();
        _getTalentsBtn = _getTalentsObj.GetComponent<Button>();

        _upDataAdBtn.onClick.AddListener(UpdateTalentsFunc);
        _getTalentsBtn.onClick.AddListener(GetTalentsCountFunc);
    }
    /// <summary>
    /// 提交渲染天赋按钮
    /// </summary>
    void SubmitBtn()
    {
        transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
        // OpenNext is invoked by name after 0.1 s, so renaming that method breaks this call with
        // no compile error.
        Invoke("OpenNext", 0.1f);

    }
    /// <summary>
    /// 返回
    /// </summary>
    void BackTo()
    {
        // Back does nothing until the timer passes 1.5 s; then it returns to the Start state and
        // drops the current picks.
        if (_CdFlag)
        {
            transform.parent.parent.Find("Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
            GameMgr.Instance._gameStates = Utility.GameStates.Start;
            if (!GameMgr.Instance.IsNewFantasyWorldScene())
            {
                GameMgr.Instance.choseWorldObj.SetActive(true);
            }

            TalentList.tempList.Clear();
        }

    }
    /// <summary>
    /// 清理UI
    /// </summary>
    public void ClearUI()
    {
        // Guards calls that come before Awake has found the row parent.
        if (_content == null) return;
        for (int i = 0; i < _content.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // steady through this loop.
            Destroy(_content.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 渲染列表
    /// </summary>
    void RenderList()
    {
        // Rows already present mean the list is filled, so a second fill is not started.
        if (_content.childCount > 0) return;

        // Started on GameMgr rather than this object; OnDisable stops it when this object is
        // turned off.
        _fill = InvekInitList();
        GameMgr.Instance.StartCoroutine(_fill);
    }

    private IEnumerator _fill;

    IEnumerator InvekInitList()
    {
        // One row is added every 0.1 s, with the first after a 0.1 s wait.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < TalentList.talentList.Count; i++)
        {
            _temp = Instantiate(BtnClass, _content.transform);
            _temp.AddComponent<TalentScripts>();
            _talentData = _temp.AddComponent<TalentObjData>();
            // The talent's weight becomes the rarity that SetLableData maps to sprites 0 to 3.
            _talentData._rarity = TalentList.talentList[i].weight;
            _talentData._lable = TalentList.talentList[i].name + "(" + TalentList.talentList[i].content + ")";
            _talentData._id = TalentList.talentList[i].id;
            _talentData._isOn = false;
            _talentData._isClick = true;
            _talentData._isLock = false;
            _talentData._talentData = TalentList.talentList[i];
            // Rows get the quota value current when each is built.
            _talentData._lockTalentNum = lockTalentNum;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Keeps locked rows and destroys the rest, then appends a fresh row for every entry of
    /// talentList after them.
    /// </summary>
    void RenderUpLoadList()
    {
        for (int i = 0; i < _content.childCount; i++)
        {
            if (_content.GetChild(i).GetComponent<TalentObjData>()._isLock == false)
            {
                Destroy(_content.GetChild(i).gameObject);
            }
        }

        // _fill now refers to this run, which OnDisable stops if the page closes mid-fill.
        _fill = InvekInitList();
        GameMgr.Instance.StartCoroutine(_fill);
    }
    void OnApplicationFocus(bool focus)
    {
    }


    void AdBtn()
    {
        // The all-talents ad is gated by the same 1.5 s timer.
        if (!_CdFlag) return;
        transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
        Debug.Log("获取全部天赋激励广告");
        AdType = 1;
        ADMgr.Instance.showVideo();
        // The reward itself is handled in AllTalentFunc when Stimulate fires with AdType 1.
        if (ADMgr.Instance.isOk)
        {
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
            ADMgr.Instance.isOk = false;
        }
        // Picks are dropped when the ad is started.
        TalentList.tempList.Clear();
    }
    void AllTalentFunc(bool isOk)
    {
        if (isOk && AdType == 1)
        {
            Debug.Log("获取全部天赋");

            UnityMainThread.Execute(() =>
            {
                Dictionary<string, string> rewardAD = new Dictionary<string, string>();

                // The reward-report key depends on test package first, then scene, then
                // WHICHWORLD.
                if (GameMgr.Instance.isTestPackage)
                    rewardAD["tapTest"] = "tianfu";

                else if(GameMgr.Instance.IsNewFantasyWorldScene())
                    rewardAD["mofa"] = "tianfu";
                else if (GameMgr.Instance.WHICHWORLD == 1)
                    rewardAD["xiuxian"] = "tianfu";
                else
                    rewardAD["xiuxian"] = "tianfuMofa";
                UmengMgr.Instance.RewardAD(rewardAD);
                GameMgr.Instance.AllList = 1;
                // Locked talents are appended to talentList only when it has fewer than 10 entries
                // and at least one talent is locked.
                if (TalentList.lockedTalentList.Count > 0 && TalentList.talentList.Count < 10)
                {
                    for (int i = 0; i < TalentList.lockedTalentList.Count; i++)
                    {
                        TalentList.talentList.Add(TalentList.lockedTalentList[i]);
                    }
                }
                // Switching to Property moves on with the extended talent list.
                GameMgr.Instance._gameStates = Utility.GameStates.Property;
            });
        }

    }
    /// <summary>
    /// 计时
    /// </summary>
    void OnPointCdTime()
    {
        if (!_CdFlag)
        {
            // At 60 frames a second each frame adds about 0.0167, so the flag turns true after
            // roughly 90 frames.
            _CdValue += Time.deltaTime;
            if (_CdValue > 1.5f) _CdFlag = true;
        }
    }
    /// <summary>
    /// 刷新天赋
    /// </summary>
    void UpdateTalentsFunc()
    {
        if (_CdFlag)
        {
            // A refresh restarts the 1.5 s timer, so refreshes can't be chained faster.
            GetTalentList();
            _CdFlag = false;
            _CdValue = 0;
        }
    }

    /// <summary>
    /// 播放广告获取天赋刷新的次数
    /// </summary>
    void GetTalentsCountFunc()
    {
        Debug.Log("播放广告获取天赋刷新的次数");
        AdType = 2;
        ADMgr.Instance.showVideo();
        // The grant is applied in GetTalentsCountCallback when Stimulate fires with AdType 2.
        if (ADMgr.Instance.isOk)
        {
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
            ADMgr.Instance.isOk = false;
        }
    }
    void GetTalentsCountCallback(bool isOk)
    {
        if (isOk && AdType == 2)
        {
            Debug.Log("获取刷新次数");
            UnityMainThread.Execute(() =>
            {
                Dictionary<string, string> rewardAD = new Dictionary<string, string>();

                if (GameMgr.Instance.isTestPackage)
                    rewardAD["tapTest"] = "shuaxin";

                else if(GameMgr.Instance.IsNewFantasyWorldScene())
                    rewardAD["mofa"] = "shuaxin";
                else if (GameMgr.Instance.WHICHWORLD == 1)
                    rewardAD["xiuxian"] = "shuaxin";
                else
                    rewardAD["xiuxian"] = "shuaxinMofa";
                UmengMgr.Instance.RewardAD(rewardAD);
                // With _getUpdateAd 1 the button showed 10; the reward sets refreshes to 10 and
                // the counter to 2, so the next grant shows 15.
                _getUpdateAd += 1;
                _upDateAdCount = SelfTalentsUpdateCount;
                _getTalentsObj.SetActive(false);
                _upDataAdObj.SetActive(true);
                RanderUpdateTalents();
            });

        }
    }

    void GetTalentsCount()
    {
        // Loads the saved counters and shows either the refresh count or the ad offer.
        _upDateAdCount = GameMgr.Instance.playerSaveData.upDateTalentsCount;
        _getUpdateAd = GameMgr.Instance.playerSaveData.getTalentsCount;
        // A zero counter is raised to 1, so the first grant is 1*5+5 = 10.
        if (_getUpdateAd == 0) _getUpdateAd = 1;
        if (PlayerPrefs.GetInt("firstInstall") == 1)
        {
            // A first-install flag of 1 adds five refreshes once and is then cleared.
            _upDateAdCount += 5;
            PlayerPrefs.SetInt("firstInstall", 0);
        }

        // Refreshes left show the refresh button; none left shows the ad offer.
        if (_upDateAdCount > 0 && _getUpdateAd >= 1)
        {
            _getTalentsObj.SetActive(false);
            _upDataAdObj.SetActive(true);
            RanderUpdateTalents();
        }
        //播放广告获取天赋刷新的次数
        else if (_upDateAdCount == 0 && _getUpdateAd >= 1)
        {
            _getTalentsObj.SetActive(true);
            _upDataAdObj.SetActive(false);
            RanderGetTalentsCount();
        }
        else if (_getUpdateAd > 99999)
        {
            _noAdv.SetActive(true);
            _getTalentsObj.SetActive(false);
            _upDataAdObj.SetActive(false);
        }
    }
    void RanderUpdateTalents()
    {
        // Splits the count into digits: 7 gives tens 0, so the tens image is hidden and 7 is
        // drawn; 12 gives 1 and 2. _numImage must hold sprites for 0 to 9.
        if (_upDateAdCount < 0) return;
        int shi = _upDateAdCount / 10;
        int ge = _upDateAdCount % 10;
        if (shi == 0)
        {
            Box_1.transform.Find("TextBox_2/Num/Shi").gameObject.SetActive(false);
            Box_1_num_ge.sprite = _numImage[ge];
            Box_1_num_ge.SetNativeSize();
        }
        else
        {
            Box_1.transform.Find("TextBox_2/Num/Shi").gameObject.SetActive(true);
            Box_1_num_shi.sprite = _numImage[shi];
            Box_1_num_shi.SetNativeSize();
            Box_1_num_ge.sprite = _numImage[ge];
            Box_1_num_ge.SetNativeSize();
        }
    }
    void RanderGetTalentsCount()
    {
        // Past ten grants the end button replaces both offers.
        if (_getUpdateAd > 10)
        {
            _noAdv.SetActive(true);
            _getTalentsObj.SetActive(false);
            _upDataAdObj.SetActive(false);
        }
        else
        {
            if (_getUpdateAd == 0)
                SelfTalentsUpdateCount = 10;
            else
                SelfTalentsUpdateCount = (_getUpdateAd * 5) + 5;
            int shi = SelfTalentsUpdateCount / 10;
            int ge = SelfTalentsUpdateCount % 10;
            if (shi == 0)
            {
                Box_2.transform.Find("TextBox/Num/Shi").gameObject.SetActive(false);
                Box_2_num_ge.sprite = _numImage[ge];
                Box_2_num_ge.SetNativeSize();
            }
            else
            {
                Box_2.transform.Find("TextBox/Num/Shi").gameObject.SetActive(true);
                Box_2_num_shi.sprite = _numImage[shi];
                Box_2_num_shi.SetNativeSize();
                Box_2_num_ge.sprite = _numImage[ge];
                Box_2_num_ge.SetNativeSize();
            }
        }
    }
    void GetTalentList()
    {
        // Locked picks are saved before the lists are cleared so they can be restored after the
        // rebuild.
        List<TalentObjData> tempList = new List<TalentObjData>();
        for (int i = 0; i < TalentList.tempList.Count; i++)
        {
            if (TalentList.tempList[i]._isLock)
            {
                tempList.Add(TalentList.tempList[i]);
            }
        }
        // talentList is cleared before ScreenLoaclTalent.ReturnList is called, so the rows built
        // next come from whatever talentList holds afterwards.
        TalentList.talentList.Clear();
        TalentList.tempList.Clear();
        ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
        // Locked rows survive the rebuild, and the new rows are added after them.
        RenderUpLoadList();
        // One refresh is spent and the shown count updated; at zero the page switches to the ad
        // offer.
        _upDateAdCount -= 1;
        RanderUpdateTalents();
        if (_upDateAdCount == 0)
        {
            _getTalentsObj.SetActive(true);
            _upDataAdObj.SetActive(false);
            RanderGetTalentsCount();
        }
        // The surviving locked rows are still selected, so they are added back and count toward
        // the three picks.
        for (int i = 0; i < tempList.Count; i++)
        {
            TalentList.tempList.Add(tempList[i]);
        }
    }

    void OpenNext()
    {
        // Moves the game to the Property state.
        GameMgr.Instance._gameStates = Utility.GameStates.Property;
    }
    IEnumerator ShowMsg(string str)
    {
        // Shows the message in red and closes it after 1.5 s.
        GameMgr.Instance.ShowQuitText(str, Color.red, 24, 600, 1);
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance.CloseQuitText();
    }

    /// <summary>
    /// 判断是否解锁天赋
    /// </summary>
    void LocalTanlentNum()
    {
        // RoleSSRTalent 0, 94, 95 and 96 give a quota of 0 to 3; any other value leaves
        // lockTalentNum unchanged.
        switch (GameMgr.Instance.RoleSSRTalent)
        {
            case 0:
                lockTalentNum = 0;
                break;
            case 94:
                lockTalentNum = 1;
                break;
            case 95:
                lockTalentNum = 2;
                break;
            case 96:
                lockTalentNum = 3;
                break;
        }
        Debug.Log("白洛竹等级天赋"+lockTalentNum.ToString());
    }
}
