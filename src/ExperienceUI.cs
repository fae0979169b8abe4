/*
 * Drives the experience page. When enabled, it loads the player's save record. It lets the player
 * pour unspent experience into a level progress bar, spend the point each level grants on four
 * attributes, and reset those points. In the older layout it also lets the player catch floating
 * experience items. Awake binds child objects for one of two layouts, chosen by
 * IsNewFantasyWorldScene, and Start wires the buttons, so every field is set before any handler
 * runs. All handlers edit the single playerSaveData_m object, Update redraws text and the slider
 * from it every frame, and OnDisable saves it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceUI : MonoBehaviour
{
    private Button returnUp;             // 左上角的返回按钮
    private Button powerBtn;             // 内圆心的力量属性按钮
    private Button wisdomBtn;            // 内圆心的智慧属性按钮
    private Button physiqueBtn;          // 内圆心的体魄属性按钮
    private Button familyBtn;            // 内圆的的家族属性按钮
    private Button soulAttBtn;           // 灵魂天赋属性的按钮
    private Button resetBtn;             // 灵魂天赋下边的重置属性按钮 
    private GameObject ResetBtnObj;      // 重置按钮对象

    private ButtonLongPress upgradeBtn;  // 灵魂天赋下边的升级按钮
    /// <summary>
    /// Minimum seconds between repeated upgrade steps while the button is held. At 60 frames per
    /// second, a step fires about every third frame, since 3 × 0.0167 ≈ 0.05, which is over 0.04.
    /// </summary>
    private float btnInterval = 0.04f;   // 升级经验时间间隔
    /// <summary>
    /// Cost of the current level, taken from Utility.GetAllExperience. It is recomputed in OnEnable
    /// and whenever UpdateProgressExp raises the level, and it serves both as the slider maximum
    /// and as the base of the award sizes.
    /// </summary>
    private int upgradeProgressExp;      // 提升需要的经验
    private GameObject unusedExperienceObj;            // 未分配经验父节点
    private Text unusedExperienceText;   // 未分配经验文本
    private Text usedAttText;            // 已分配属性点文本
    private Text bodyCenterTxt;          // 人物等级
    private Text powerTxt;               // 内圆的力量属性文本
    private Text wisdomTxt;              // 内圆的智慧属性文本
    private Text physiqueTxt;            // 内圆的体魄属性文本
    private Text familyTxt;              // 内圆的家族属性文本
    private Text progressText;           // 进度条中间的文本
    private Text resetUnmberTxt;         // 重置属性下边的重置次数文本
    private Text resetText;              // 重置按钮上边的文本
    private Slider progressBar;

    private GameObject powerObj;         // 力量属性对象
    private GameObject wisdomObj;        // 智慧属性对象
    private GameObject physiqueObj;      // 体魄属性对象
    private GameObject familyObj;        // 家族属性对象
    private Tween powerTween;
    private Tween wisdomTween;
    private Tween physiqueTween;
    private Tween familyTween;
    /// <summary>
    /// Counts up every frame whether or not the button is pressed. So the first step of a new hold
    /// fires on its first frame if more than btnInterval has passed.
    /// </summary>
    private float btnTime;               // 升级按钮长按计时
    public GameObject absorb;            // 中圆四周经验吸附特效
    private Vector3 startPos;            // 起点
    private Vector3 curvePos;            // 中点
    private Vector3 endPos;              // 终点
    private Vector3 staPos;              // 随机起点
    private Vector3 startAwardPos;
    private Vector3 curveAwardPos;
    private Vector3 endAwardPos;
    private Vector3 startBoomPos;
    private Vector3 curveBoomPos;
    private Vector3 endBoomPos;
    private AttAniPool attPool;          // 灵元动画池脚本
    private PlayerSaveData playerSaveData_m;   // 玩家存储脚本
    public Sprite haveTuImResBtn;        // 重置次数为1
    public Sprite noTuImResBtn;          // 没有重置次数
    private GameObject award;             // 奖励父节点
    public GameObject[] awardBtnObj;      // 两种奖励对象
    public GameObject itemEffect;         // 道具特效
    private GameObject absorbClone;       // 300%吸附经验无缝克隆对象
    private GameObject absorbCloneTwo;    // 300%吸附经验无缝克隆对象（解决点一直按住时吸附一下）
    private GameObject lingFlyClone;      // 飞向靈元的克隆对象

    /// <summary>
    /// Threshold compared against an integer roll of 0 to 99 in RangeAwardLOrR. It grows by 0.3 on
    /// each common item and drops back to 0.3 when the other item type appears.
    /// </summary>
    private float whichAwardNumber = 0.3f; // 奖励概率
    private float awardTime = 3f;        // 奖励时间倒计时
    private float delayTime = 15f;

    private void Awake()
    {
        BindLoad();
    }

    private void Start()
    {
        ButtonClick();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so only the page that is showing receives rewarded
        // video results.
        EventSystems.Stimulate += stimulateCallBack;
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.ShowBanner = false;
        }
        GameMgr.Instance.ShowInter(1);
        GameMgr.Instance.ByChipingLerp();
        // Old saved data is read first; then the current record is loaded into the one object that
        // every handler below edits.
        LocalDataMgr.Instance.ReadOldSavedData();
        playerSaveData_m = LocalDataMgr.Instance.LoadPlayerData();
        // Must run before the level cost is computed, because it may rewrite the level.
        LevelAndPoint();
        upgradeProgressExp = Utility.GetAllExperience(playerSaveData_m.level);
        // Items are armed only when the award switch is on, events have built up past the trigger
        // count, and fewer second-type items have been collected than the frequency cap.
        if (GameMgr.Instance.awardSwitch
            && playerSaveData_m.playEventNumber > GameMgr.Instance.awardData.triggerNum
            && playerSaveData_m.awardFrequency < GameMgr.Instance.awardData.frequency)
        {
            // Integer Random.Range excludes its maximum, so this arms 20 to 29 items. The event
            // counter restarts, so arming again needs a fresh run of events.
            playerSaveData_m.localAwardNumber = Random.Range(20, 30);
            playerSaveData_m.playEventNumber = 0;
        }
    }

    private void Update()
    {
        // Upgrade steps run before drawing, so the text and the slider show this frame's values.
        UpgradeBtnLongTime();
        TextRender();
        SliderRender();
        // An absorb clone made by a click is removed: in state 1 after three seconds, in state 2
        // at once.
        if (ButtonLongPress.Instence.isOnlyOnClick == 1)
        {
            Destroy(absorbClone, 3);
        }
        if (ButtonLongPress.Instence.isOnlyOnClick == 2)
        {
            Destroy(absorbClone);
        }
        // The clone made by a long press is removed three seconds after the button is released.
        if (upgradeBtn.onUp)
        {
            Destroy(absorbCloneTwo, 3);
        }
        GameMgr.Instance.IsNewFantasyWorldScene();

        RefreshAward();

    }
    private void OnDisable()
    {
        // Restores the banner that OnEnable hid and writes the edited record back, so changes that
        // no handler saved still persist.
        GameMgr.Instance.ShowBanner = true;
        // 存储玩家信息
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
        // 移除回调方法
        EventSystems.Stimulate -= stimulateCallBack;
    }

    /// <summary>
    /// 检查并修复人物等级与属性点之间的一致性
    /// </summary>
    private void LevelAndPoint()
    {
        // Each level grants exactly one point (UpdateProgressExp), and ResetBtn only moves points
        // between pools, so the level should equal spent plus unspent points. Example: level 12
        // with 3+2+4+1 spent and 1 unspent sums to 11, so the level is rewritten to 11 and saved.
        int characterLev = playerSaveData_m.level;
        int attSum = playerSaveData_m.powerAtt + playerSaveData_m.wisdomAtt + playerSaveData_m.physiqueAtt + playerSaveData_m.familyAtt + playerSaveData_m.attribute;
        if (characterLev != attSum)
        {
            playerSaveData_m.level = attSum;
            LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
        }
    }

    /// <summary>
    /// 组件绑定
    /// </summary>
    private void BindLoad()
    {
        // Only the older layout has the soul talent button and the Award node, so soulAttBtn and
        // award stay null in the new fantasy scene.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        { 
            returnUp = transform.Find("Box/ReturnUpBtn").GetComponent<Button>();
            unusedExperienceText = transform.Find("UEbox/GameObject/Font/Text").GetComponent<Text>();
            usedAttText = transform.Find("UEbox/UsedAttribute/Text").GetComponent<Text>();

            bodyCenterTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Garde/Text").GetComponent<Text>();
            powerBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton").GetComponent<Button>();
            wisdomBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton").GetComponent<Button>();
            physiqueBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton").GetComponent<Button>();
            familyBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton").GetComponent<Button>();

            powerObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton").gameObject;
            wisdomObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton").gameObject;
            physiqueObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton").gameObject;
            familyObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton").gameObject;

            powerTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton/Text").GetComponent<Text>();
            wisdomTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton/Text").GetComponent<Text>();
            physiqueTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton/Text").GetComponent<Text>();
            familyTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton/Text").GetComponent<Text>();

            progressBar = transform.Find("ProgressBarAndText/ProgressBar").GetComponent<Slider>();
            progressText = transform.Find("ProgressBarAndText/ProgressBar/ShowText").GetComponent<Text>();
            resetUnmberTxt = transform.Find("ProgressBarAndText/ResetText/Image/Text").GetComponent<Text>();
            resetText = transform.Find("ProgressBarAndText/ResetText/Text").GetComponent<Text>();

            resetBtn = transform.Find("UnderButton/ResetExperience").GetComponent<Button>();
            ResetBtnObj = transform.Find("UnderButton/ResetExperience").gameObject;
            upgradeBtn = transform.Find("UnderButton/UpgradeExpBtn").GetComponent<ButtonLongPress>();
        }
        else
        {
            returnUp = transform.Find("Title/ReturnUpBtn").GetComponent<Button>();
            unusedExperienceText = transform.Find("Title/UnusedExperience").GetComponent<Text>();
            usedAttText = transform.Find("Title/UsedAttribute/Text").GetComponent<Text>();

            bodyCenterTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Garde/Text").GetComponent<Text>();
            powerBtn = transform.Find("BodyAndAttribute/PowerButton").GetComponent<Button>();
            wisdomBtn = transform.Find("BodyAndAttribute/WisdomButton").GetComponent<Button>();
            physiqueBtn = transform.Find("BodyAndAttribute/PhysiqueButton").GetComponent<Button>();
            familyBtn = transform.Find("BodyAndAttribute/FamilyButton").GetComponent<Button>();

            powerObj = transform.Find("BodyAndAttribute/PowerButton").gameObject;
            wisdomObj = transform.Find("BodyAndAttribute/WisdomButton").gameObject;
            physiqueObj = transform.Find("BodyAndAttribute/PhysiqueButton").gameObject;
            familyObj = transform.Find("BodyAndAttribute/FamilyButton").gameObject;

            powerTxt = transform.Find("BodyAndAttribute/PowerButton/Text").GetComponent<Text>();
            wisdomTxt = transform.Find("BodyAndAttribute/WisdomButton/Text").GetComponent<Text>();
            physiqueTxt = transform.Find("BodyAndAttribute/PhysiqueButton/Text").GetComponent<Text>();
            familyTxt = transform.Find("BodyAndAttribute/FamilyButton/Text").GetComponent<Text>();

            progressBar = transform.Find("ProgressBarAndText/ProgressBar").GetComponent<Slider>();
            progressText = transform.Find("ProgressBarAndText/ProgressBar/ShowText").GetComponent<Text>();
            resetUnmberTxt = transform.Find("ProgressBarAndText/ResetText/Image/Text").GetComponent<Text>();
            resetText = transform.Find("ProgressBarAndText/ResetText/Text").GetComponent<Text>();

            resetBtn = transform.Find("UnderButton/ResetExperience").GetComponent<Button>();
            ResetBtnObj = transform.Find("UnderButton/ResetExperience").gameObject;
            soulAttBtn = transform.Find("UnderButton/SoulAttBtn").GetComponent<Button>();  // 仙境存在灵魂属性按钮未激活
            upgradeBtn = transform.Find("UnderButton/UpgradeExpBtn").GetComponent<ButtonLongPress>();
            award = transform.Find("Award").gameObject;
        }
        // The pool sits on this same GameObject and supplies the flying particles used by
        // ExperienceFly and BoomAward.
        attPool = transform.GetComponent<AttAniPool>();
    }

    /// <summary>
    /// 按钮添加点击事件
    /// </summary>
    private void ButtonClick()
    {
        // Runs in Start, after Awake has bound every field for the active layout.
        returnUp.onClick.AddListener(ReturnUp);
        powerBtn.onClick.AddListener(PowerBtn);
        wisdomBtn.onClick.AddListener(WisdomBtn);
        physiqueBtn.onClick.AddListener(PhySiqueBtn);
        familyBtn.onClick.AddListener(FamilyBtn);
        resetBtn.onClick.AddListener(ResetBtn);
        // soulAttBtn is bound only outside the new fantasy scene, so its listener is added under
        // the same condition.
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            soulAttBtn.onClick.AddListener(SoulAttribute);
        }
        // A click performs one upgrade step. The long-press event only plays the absorb effect;
        // repeated steps during a hold come from UpgradeBtnLongTime in Update.
        upgradeBtn.onClick.AddListener(UpgradeBtn);
        upgradeBtn.onLongPress.AddListener(BodyBlingTwo);
    }

    /// <summary>
    /// 返回上一个界面
    /// </summary>
    private void ReturnUp()
    {
        // The audio sources live under the parent of this page's parent.
        transform.parent.parent.Find("Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
        GameMgr.Instance.CloseExperiencePage();
    }

    /// <summary>
    /// 力量属性按钮方法
    /// </summary>
    private void PowerBtn()
    {
        // Spending needs a free point. With none left, the click still plays the sound and saves,
        // but no value changes; the other three attribute handlers behave the same way.
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.powerAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
    }

    /// <summary>
    /// 智慧属性按钮方法
    /// </summary>
    private void WisdomBtn()
    {
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.wisdomAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
    }

    /// <summary>
    /// 体魄属性按钮方法
    /// </summary>
    private void PhySiqueBtn()
    {
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.physiqueAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
    }

    /// <summary>
    /// 家族属性按钮方法
    /// </summary>
    private void FamilyBtn()
    {
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.familyAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
    }

    /// <summary>
    /// 重置按钮方法
    /// </summary>
    private void ResetBtn()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play();
        // A reset returns every spent point to the free pool, so the total, and with it the level,
        // stays matched. Example: with three spent and one free, free becomes four and all four
        // attributes become zero.
        if (playerSaveData_m.resetUnmber > 0)
        {
            playerSaveData_m.resetUnmber--;
            playerSaveData_m.attribute = playerSaveData_m.attribute + playerSaveData_m.powerAtt + playerSaveData_m.wisdomAtt + playerSaveData_m.physiqueAtt + playerSaveData_m.familyAtt;
            playerSaveData_m.powerAtt = 0;
            playerSaveData_m.wisdomAtt = 0;
            playerSaveData_m.physiqueAtt = 0;
            playerSaveData_m.familyAtt = 0;
            // The reset moment is stored as a local-time string.
            playerSaveData_m.unUsedTime = System.DateTime.Now.ToString();
            LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
        }
        else
        {
            // With no reset left, a rewarded video is requested instead.
            Debug.Log("播放激励广告");
            ADMgr.Instance.showVideo();
            // This reads isOk right after the request. The reset that is actually granted arrives
            // through stimulateCallBack.
            if (ADMgr.Instance.isOk)
            {
                playerSaveData_m.resetUnmber = 0;
                ADMgr.Instance.isOk = false;
            }
        }
    }

    /// <summary>
    /// 显示文字
    /// </summary>
    /// <param name="str">显示内容</param>
    /// <returns></returns>
    private System.Collections.IEnumerator ShowMsg(string str)
    {
        // Shows the message in red, waits 1.5 seconds, then hides it. It must be started as a
        // coroutine for the wait to take effect.
        GameMgr.Instance.ShowQuitText(str, Color.red, 24, 400, 1);
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance.CloseQuitText();
    }

    /// <summary>
    /// 看完激励视频回调
    /// </summary>
    private void stimulateCallBack(bool isOk)
    {
        Debug.Log("回调value：" + isOk.ToString());
        // A watched video grants one reset, and the grant and the analytics report are queued
        // through UnityMainThread.Execute. A failed video sets the count to zero directly.
        if (isOk)
        {
            UnityMainThread.Execute(() => {
               Dictionary<string, string> umObj = new Dictionary<string, string>();
               // Only one analytics key is sent: the test package takes priority, then the new
               // fantasy scene, and otherwise the default key.
               if (GameMgr.Instance.isTestPackage)
               {
                   umObj["tapTest"] = "chongzhi";
               }else if(GameMgr.Instance.IsNewFantasyWorldScene())
               {
                   umObj["mofa"] = "chongzhi";
               }
               else
               {
                   umObj["xiuxian"] = "chongzhi";
               }
               playerSaveData_m.resetUnmber = 1;
               UmengMgr.Instance.RewardAD(umObj);
            });
        }
        else
        {
            playerSaveData_m.resetUnmber = 0;
        }
    }

    private void OnApplicationFocus(bool focus)
    {

    }
    private void SoulAttribute()
    {
        Debug.Log("灵魂天赋按钮方法");
    }
    /// <summary>
    /// 升级按钮方法
    /// </summary>
    private void UpgradeBtn()
    {
        // Single clicks play the absorb effect here. During a hold, onPress is true, so the
        // long-press effect from BodyBlingTwo is used instead.
        if (!upgradeBtn.onPress)
        {
            BodyBling();
        }
        transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play();
        // Each step moves one fiftieth of the level cost from unspent experience into the bar, or
        // all that remains if less. Example: a cost of 1000 gives a step of 20; with 15 unspent,
        // all 15 move and unspent becomes 0.
        if (playerSaveData_m.unExperience > 0)
        {
            if (playerSaveData_m.unExperience < upgradeProgressExp / 50)
            {
                int unEx = playerSaveData_m.unExperience;
                playerSaveData_m.unExperience -= playerSaveData_m.unExperience;
                playerSaveData_m.useProgressExp += unEx;

            }
            else
            {
                playerSaveData_m.unExperience -= upgradeProgressExp / 50;
                playerSaveData_m.useProgressExp += upgradeProgressExp / 50;
            }
            // Overflow past the cost carries into the next level. Example: a bar at 990 of 1000
            // plus 20 gives 1010, so the level rises and the bar restarts at 10 against the new
            // cost.
            if (playerSaveData_m.useProgressExp >= upgradeProgressExp)
            {
                int beyondExp = playerSaveData_m.useProgressExp - upgradeProgressExp;
                UpdateProgressExp(beyondExp);
            }
        }
        else return;
        ExperienceFly();
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
    }
    /// <summary>
    /// 升级按钮长按倒计时
    /// </summary>
    private void UpgradeBtnLongTime()
    {
        btnTime += Time.deltaTime;
        if (upgradeBtn.onPress && btnTime > btnInterval)
        {
            UpgradeBtn();
            btnTime = 0;
        }
    }


    /// <summary>
    /// 文本渲染
    /// </summary>
    private void TextRender()
    {
        // The HK scene gets the traditional-character form of the labels.
        if (GameMgr.Instance.scene.name == "HK")
        {
            unusedExperienceText.text = $"靈元：{playerSaveData_m.unExperience}";
        }
        else
        {
            unusedExperienceText.text = $"灵元：{playerSaveData_m.unExperience}";
        }
        usedAttText.text = $"可用属性点：{playerSaveData_m.attribute}";
        bodyCenterTxt.text = $"{playerSaveData_m.level}";

        powerTxt.text = $"{playerSaveData_m.powerAtt}";
        wisdomTxt.text = $"{playerSaveData_m.wisdomAtt}";
        physiqueTxt.text = $"{playerSaveData_m.physiqueAtt}";
        familyTxt.text = $"{playerSaveData_m.familyAtt}";

        // Redrawn every frame from the save record, so handlers only edit data and never touch
        // these texts.
        progressText.text = $"{playerSaveData_m.useProgressExp}/{upgradeProgressExp}";
        if (GameMgr.Instance.scene.name == "HK")
        {
            resetUnmberTxt.text = $"重置次數：{playerSaveData_m.resetUnmber}/1";
        }
        else
        {
            resetUnmberTxt.text = $"重置次数：{playerSaveData_m.resetUnmber}/1";
        }

        if (GameMgr.Instance.scene.name == "HK")
        {
            resetText.text = "每天只有一次";
        }
        else
        {
            resetText.text = "每天只有一次";
        }
    }
    /// <summary>
    /// 进度条
    /// </summary>
    private void SliderRender()
    {
        // The maximum is set before the value, so the value is measured against the current level
        // cost.
        progressBar.maxValue = upgradeProgressExp;
        progressBar.value = playerSaveData_m.useProgressExp;
        // Only a count of exactly one shows the sprite for an available reset.
        if (playerSaveData_m.resetUnmber == 1)
        {
            ResetBtnObj.GetComponent<Image>().sprite = haveTuImResBtn;
        }
        else
        {
            ResetBtnObj.GetComponent<Image>().sprite = noTuImResBtn;
        }
    }

    /// <summary>
    /// 更新进度条经验
    /// </summary>
    /// <param name="beyondExp"></param>
    private void UpdateProgressExp(int beyondExp)
    {
        // Runs once per step that fills the bar. If the carried overflow is itself at least the
        // new cost, the next UpgradeBtn call with experience triggers another level.
        playerSaveData_m.level += 1;
        playerSaveData_m.attribute += 1;          // 升级获得一个属性点
        // The cost is read after the level rises, so the bar and the overflow are measured against
        // the new level.
        upgradeProgressExp = Utility.GetAllExperience(playerSaveData_m.level);
        playerSaveData_m.useProgressExp = beyondExp;
    }
    
    /// <summary>
    /// 中圆动画经验值吸附
    /// </summary>
    private void BodyBling()
    {
        // The absorb effect is shown only in the older layout.
        if (GameMgr.Instance.IsNewFantasyWorldScene()) return;
        // Spawns when the press state is 0, or when the absorb template is inactive in the
        // hierarchy and experience remains.
        if (ButtonLongPress.Instence.isOnlyOnClick == 0 || (!absorb.activeInHierarchy && playerSaveData_m.unExperience != 0))
        {
            transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play();
            absorbClone = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform);
            absorbClone.transform.localPosition = ChangePosition(transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position);
        }

        // Destroy takes effect only at the end of the frame, so a clone just made is counted here.
        // With two or more effects under the parent, the one held in absorbClone is destroyed;
        // that is the new one if one was just spawned.
        if (transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform.childCount >= 2)
        {
            Destroy(absorbClone);
        }
    }
    private void BodyBlingTwo()
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene()) return;
        // With nothing to absorb, no effect or sound plays.
        if (playerSaveData_m.unExperience == 0)
        {
            return;
        }
        else
        {
            transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play();
            absorbCloneTwo = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform);
            absorbCloneTwo.transform.localPosition = ChangePosition(transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position);
        }
        if (transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform.childCount >= 2)
        {
            Destroy(absorbClone);
        }
    }
    /// <summary>
    /// 经验飞向靈元
    /// </summary>
    private void ExperienceFly()
    {
        // Takes a particle from the pool and sets its start near the unspent experience label, its
        // control point at this page's origin and its end at the progress text.
        lingFlyClone = attPool.GetAtt();
        PosLoad();
        lingFlyClone.transform.localPosition = staPos;
        ExperienceBezierObj ebo = lingFlyClone.GetComponent<ExperienceBezierObj>();
        ebo.starPos = staPos;
        ebo.curvPos = curvePos;
        ebo.enPos = endPos;
    }

    private void PosLoad()
    {
        // Only the start label path differs between layouts. The curve point is this transform's
        // own origin, which ChangePosition maps to zero.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            startPos = ChangePosition(transform.Find("UEbox/GameObject/UnusedExperience").transform.position);
            curvePos = ChangePosition(transform.position);
            endPos = ChangePosition(transform.Find("ProgressBarAndText/ProgressBar/ShowText").transform.position);
            staPos = InsStrPos(startPos);
        }
        else
        {
            startPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position);
            curvePos = ChangePosition(transform.position);
            endPos = ChangePosition(transform.Find("ProgressBarAndText/ProgressBar/ShowText").transform.position);
            staPos = InsStrPos(startPos);
        }
    }
    private Vector3 InsStrPos(Vector3 startPos)
    {
        // Scatters the start to the right of and below the label, using integer division of the
        // screen size. On a 1080 by 1920 screen, x gains 0 to 180 and y loses 0 to 96.
        return new Vector3(Random.Range(startPos.x, startPos.x + Screen.width / 6), Random.Range(startPos.y - Screen.height / 20, startPos.y), startPos.z);
    }
    /// <summary>
    /// worldPosition世界坐标系转为相对坐标系
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <returns></returns>
    private Vector3 ChangePosition(Vector3 worldPosition)
    {
        // Every position in this class passes through here, so particles and items share
        // coordinates whose origin is this transform.
        return transform.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// 玩家获得经验后属性上浮起伏动画
    /// </summary>
    private void MovePoPo()
    {
        // Each attribute object swings forever between its current local position and its target.
        // Each one has a different period, so they drift out of step.
        powerObj.transform.DOLocalMove(new Vector3(-260, 140, 0), 1.4f).SetLoops(-1, LoopType.Yoyo);
        wisdomTween = wisdomObj.transform.DOLocalMove(new Vector3(-125, 340, 0), 1.6f).SetLoops(-1, LoopType.Yoyo);
        physiqueTween = physiqueObj.transform.DOLocalMove(new Vector3(125, 300, 0), 1.2f).SetLoops(-1, LoopType.Yoyo);
        familyTween = familyObj.transform.DOLocalMove(new Vector3(260, 120, 0), 1.3f).SetLoops(-1, LoopType.Yoyo);
    }

    /* ------------------------------ 奖励道具 ------------------------------ */

    private void RefreshAward()
    {
        // The award nodes exist only in the older layout (see BindLoad), so the new fantasy scene
        // sends no items.
        if (GameMgr.Instance.awardSwitch && !GameMgr.Instance.IsNewFantasyWorldScene())
        {
            awardTime -= Time.deltaTime;
            if (GameMgr.Instance.playerSaveData.localAwardNumber > 0 && awardTime <= 0)
            {
                RangeAwardLOrR();
                // Integer Random.Range gives 1, 2 or 3 seconds until the next item.
                awardTime = Random.Range(1, 4);
            }
        }
    }
    private void RangeAwardLOrR()
    {
        // 左侧右侧
        int LorR = Random.Range(0, 2);
        // 奖励道具概率
        float whichRan = Random.Range(0, 100);
        // The roll is an integer from 0 to 99 stored as a float, so at first only a roll of 0
        // gives the second item, about 1 in 100. Each common item raises the threshold by 0.3.
        // After ten in a row it is 3.3, and rolls of 0 to 3 then give the second item.
        if (whichRan > whichAwardNumber)
        {
            // true starts the item at StartPositionLift and false at StartPositionRight (see
            // LoadAwardPosition).
            if (LorR == 0)
            {
                FireAwardBtn(0, awardBtnObj[0], true);
            }
            else
            {
                FireAwardBtn(0, awardBtnObj[0], false);
            }
            whichAwardNumber += 0.3f;
        }
        else
        {
            if (LorR == 0)
            {
                FireAwardBtn(1, awardBtnObj[1], true);
            }
            else
            {
                FireAwardBtn(1, awardBtnObj[1], false);
            }
            whichAwardNumber = 0.3f;
        }
        Debug.Log("whichRan:" + whichRan);
        Debug.Log("whichAwardNumber:" + whichAwardNumber);
    }
    private void FireAwardBtn(int WOrG, GameObject awardObj, bool LorR)
    {
        // The clone is parented to the Award node, which only the older layout has; this matches
        // the guard in RefreshAward.
        GameObject awardBtnObjClone = Instantiate(awardObj, transform.Find("Award"));
        LoadAwardPosition(LorR);
        awardBtnObjClone.transform.localPosition = startAwardPos;
        int awardMin;
        int awardMax;
        int awardUpExp;
        if (WOrG == 0)
        {
            // The first item type gives a share of the level cost plus five per level, spread by
            // one hundredth of the cost. Example: cost 1000, wAwardPro 10 and level 4 give 100 +
            // 20 = 120, and the roll is 110 to 129, since the integer maximum is excluded.
            awardMin = upgradeProgressExp * GameMgr.Instance.awardData.wAwardPro / 100 + playerSaveData_m.level * 5;
            awardMax = upgradeProgressExp * GameMgr.Instance.awardData.wAwardPro / 100 + playerSaveData_m.level * 5;
            awardUpExp = Random.Range(awardMin - upgradeProgressExp / 100, awardMax + upgradeProgressExp / 100);
        }
        else
        {
            // Level/(level+gAwardPro) is a fraction. For example, level 4 and gAwardPro 6 give
            // 1 - 4/10 = 0.6, so awardMin is 600 of a 1000 cost, and the result is 500 to 699.
            awardMin = (int)(upgradeProgressExp * (1 - (float)playerSaveData_m.level / (playerSaveData_m.level + GameMgr.Instance.awardData.gAwardPro)));
            awardMax = awardMin;
            awardUpExp = Random.Range(awardMin - upgradeProgressExp / 10, awardMax + upgradeProgressExp / 10);
        }
        // The amount is fixed when the item spawns and shown on it; the click listener credits the
        // same captured value.
        awardBtnObjClone.transform.Find("Text").GetComponent<Text>().text = awardUpExp.ToString();
        awardBtnObjClone.GetComponent<Button>().onClick.AddListener(delegate {
            // boom动画
            BoomAward(awardBtnObjClone, 5);
            // 奖励道具特效
            InstantiItemEff(awardBtnObjClone);
            // 记一下
            if (WOrG != 0)
            {
                // Only the second item type is counted; OnEnable stops arming items once this
                // count reaches the frequency cap.
                playerSaveData_m.awardFrequency++;
            }
            // Each click uses up one armed item, adds the shown amount to unspent experience, and
            // then saves.
            playerSaveData_m.localAwardNumber--;
            playerSaveData_m.unExperience += awardUpExp;
            LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
            // The burst and the effect read the item's position before this line, and Destroy
            // takes effect only at the end of the frame.
            Destroy(awardBtnObjClone);
        });
        // The item then flies along its own Bezier path, from its start point to the opposite
        // side.
        AwardExpBezierObj ebo = awardBtnObjClone.GetComponent<AwardExpBezierObj>();
        ebo.starPos = startAwardPos;
        ebo.curvPos = curveAwardPos;
        ebo.enPos = endAwardPos;
    }
    /// <summary>
    /// 经验道具位置<金，蓝> 进入时候
    /// </summary>
    /// <param name="LorR"></param>
    private void LoadAwardPosition(bool LorR)
    {
        // Items cross the screen: a left start pairs with the right end and a right start with the
        // left end, and both bend through the same curve point.
        if (LorR)
        {
            startAwardPos = ChangePosition(transform.Find("Award/StartPositionLift").transform.position);
        }
        else
        {
            startAwardPos = ChangePosition(transform.Find("Award/StartPositionRight").transform.position);
        }
        curveAwardPos = ChangePosition(transform.Find("Award/CurvePosition").transform.position);
        if (LorR)
        {
            endAwardPos = ChangePosition(transform.Find("Award/EndPositionRight").transform.position);
        }
        else
        {
            endAwardPos = ChangePosition(transform.Find("Award/EndPositionLift").transform.position);
        }
    }

    /// <summary>
    /// 炸开奖励
    /// </summary>
    /// <param name="awardClonePosObj"></param>
    /// <param name="value"></param>
    private void BoomAward(GameObject awardClonePosObj, int value)
    {
        // value particles come from the pool, all on the same path from the item to the unspent
        // experience label.
        for (int i = 0; i < value; i++)
        {
            GameObject lingFlyClone = attPool.GetAtt();
            LoadBoomPos(awardClonePosObj);
            lingFlyClone.transform.localPosition = startBoomPos;
            ExperienceBezierObj ebo = lingFlyClone.GetComponent<ExperienceBezierObj>();
            ebo.starPos = startBoomPos;
            ebo.curvPos = curveBoomPos;
            ebo.enPos = endBoomPos;
        }
    }
    /// <summary>
    /// 奖励道具位置<金，蓝>
    /// </summary>
    /// <param name="awardClonePosObj"></param>
    private void LoadBoomPos(GameObject awardClonePosObj)
    {
        startBoomPos = ChangePosition(awardClonePosObj.transform.position);
        curveBoomPos = ChangePosition(transform.Find("Award/CurvePosition").transform.position);
        // The end label path exists only in the older layout, which is the only one that spawns
        // items.
        endBoomPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position);
    }

    /// <summary>
    /// 实例话出道具
    /// </summary>
    /// <param name="awardClone"></param>
    public void InstantiItemEff(GameObject awardClone)
    {
        // The effect spawns at the item's world position under this page and is removed after 0.6
        // seconds.
        Destroy(Instantiate(itemEffect, awardClone.transform.position, Quaternion.identity, this.transform), 0.6f);
    }
}
