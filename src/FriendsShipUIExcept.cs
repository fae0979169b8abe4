/*
 * Runs the friendship screen for the first two entries of the friends save list. OnEnable loads
 * the save data, applies the daily gift refill, builds id-keyed maps from each friend to its
 * panel, Spine animation root and bottom selector button, and then selects the first friend.
 * ChangeRole redraws the lock state, talent, panel button listeners, sliders and heart icons for
 * the chosen friend. EatItemAddExp spends currency and one gift charge, then LocalSlider and
 * WhichSlider update the models and start coroutines that animate the bars and finish in
 * SliderRander, which saves. A rewarded video, reported through EventSystems.Stimulate, adds gift
 * charges, and data is saved on disable, focus loss and quit.
 */
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Threading;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using System;
using com.adjust.sdk;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using AnimationState = Spine.AnimationState;




/// <summary>
/// Screen controller that also takes pointer clicks on its own object. OnPointerClick uses those
/// clicks to close talent tips and restore the heart sprites.
/// </summary>
public class FriendsShipUIExcept : MonoBehaviour, IPointerClickHandler
{
    //全局静态


    private static FriendsShipUIExcept Inst;

    /// <summary>
    /// Shows playerSaveData.unExperience. TextRander rewrites it on enable and after every gift
    /// attempt.
    /// </summary>
    private Text unUsedExperience;//未使用的经验

    private Button returnUpBtn;//回到上一页

    /// <summary>
    /// Popup that EatItemAddExp opens when the selected friend has no gift charges left. Its
    /// WatchAdv button starts a rewarded video.
    /// </summary>
    private GameObject giftNumberWindow;
    /// <summary>
    /// Bottom selectors. InitDic links Role1 to friendsList[0] and Role2 to friendsList[1] by id.
    /// </summary>
    private Button Role1,Role2;//底下选择的角色

    /// <summary>
    /// Reloaded from LocalDataMgr on every enable. OnDisable and SliderRander save it back.
    /// </summary>
    public PlayerSaveData playerSaveData;
    /// <summary>
    /// Taken from GameMgr on every enable. Only friendsList[0] and friendsList[1] are used here.
    /// </summary>
    public FriendsSaveData friendsSaveData;


    /// <summary>
    /// Holds the selected friend's id once ChangeRole sets it. EatItemAddExp and LocalSlider also
    /// use it as an index into friendsList, so each friend's id must equal its list position, 0 or
    /// 1.
    /// </summary>
    public int whichRole;//当前角色

    /// <summary>
    /// Cached copies of friendsList[0] and friendsList[1], refreshed in OnEnable before LoadTime
    /// changes their gift counts.
    /// </summary>
    private FriendsModel baiLuozhuMod_SR,baiLuozhuMod_SSR;

    /// <summary>
    /// Spine animation roots under RoleIm. PlayAnim finds the SkeletonGraphic on the first root
    /// directly, and on the child "bailuozhu2" of the second.
    /// </summary>
    private GameObject baiLuozhuAni_SR,baiLuozhuAni_SSR;

    /// <summary>
    /// Detail panels under RoleContent. Each holds the talk and gift buttons, the gift counter, the
    /// local level slider, the three stage sliders and the talent tip.
    /// </summary>
    private GameObject baiLuozhu_SR,baiLuozhu_SSR;

    //角色
    private Dictionary<int, GameObject> RoleDicObj = new Dictionary<int, GameObject>();//角色
    /// <summary>
    /// Keyed by friend id and rebuilt by InitDic on every enable.
    /// </summary>
    private Dictionary<int, GameObject> RoleDicAni = new Dictionary<int, GameObject>();//角色动画
    /// <summary>
    /// Keyed by friend id. Each button has "Lock", "Particle System" and "Grode" children that
    /// ChangeRole and UnderBtnRander toggle.
    /// </summary>
    private Dictionary<int, GameObject> RoleUnderBtn = new Dictionary<int, GameObject>();//底下按钮

    //天赋池
    private int[] BaiLuozhuSRTalent = new int[]{0,89,90,91};//白洛竹SR天赋
    /// <summary>
    /// Talent ids indexed by levelStage 0 to 3. Stage 0 maps to 0, so the talent is set only after
    /// the first stage bar fills.
    /// </summary>
    private int[] BaiLuozhuSSRTanlent = new int[]
    {
        0,94,95,96
    };
    /// <summary>
    /// Maps each friend id to its talent table. JudgeTalent reads it with levelStage as the index.
    /// </summary>
    private Dictionary<int, int[]> BaiLuozhuTalent = new Dictionary<int, int[]>();//角色天赋

    /// <summary>
    /// RanderUnlockTalent uses index 0 for an unreached heart and 1 to 3 for reached ones. The
    /// heart tap handlers swap in 4 to 6, so the array needs at least seven sprites.
    /// </summary>
    public Sprite[] LevelHeart;//图片状态改变

    /// <summary>
    /// Update adds frame time to this every frame. The TalkBtn handler resets it to 0, and once it
    /// passes 5 seconds the talk bubbles on both panels are hidden.
    /// </summary>
    private float talkContentTime;//聊天内容关闭
    
   

    //留组两张图片
    public Sprite[] BaiSSRIcon = new Sprite[2];
    /// <summary>
    /// UnderBtnRander puts SROrSSR[0] on the first panel's badge and SROrSSR[1] on the second's.
    /// BaiSSRIcon[1] is the second button's unlocked icon, and [0] is used for both the locked and
    /// the pending state.
    /// </summary>
    public Sprite[] SROrSSR = new Sprite[2];
    
    
    /// <summary>
    /// Floating number that PlayDGAni scales in and out.
    /// </summary>
    private GameObject endPosObj;//结尾飘字
   /// <summary>
   /// Found by path in LoadObj; this class does nothing else with it.
   /// </summary>
   public GameObject GiveGiftTipsObj;

   public static FriendsShipUIExcept Instance => Inst;

    private void Awake()
    {
        // Set before LoadObj so other code can reach the screen through Instance as soon as Awake
        // runs.
        Inst = this;
        
        // Caches every child reference once. OnEnable, which runs right after the first Awake,
        // depends on these being filled.
        LoadObj();
    }

    private void OnEnable()
    {
        // Both save objects must be in place before LoadTime changes the models and InitDic reads
        // their ids.
        playerSaveData = LocalDataMgr.Instance.LoadPlayerData();
        friendsSaveData = GameMgr.Instance.friendsSaveData;

        baiLuozhuMod_SR = friendsSaveData.friendsList[0];
        baiLuozhuMod_SSR = friendsSaveData.friendsList[1];
        // Must run before ChangeRole, whose SliderRander call writes the refreshed gift counts to
        // the label and saves them.
        LoadTime();
        
       GameMgr.Instance.ShowInter(1f);
       
       // The dictionaries are keyed by ids from save data, so they are rebuilt each time the
       // screen opens.
       InitDic();
       TextRander();
       // Sets lock and particle visuals and the second friend's icon for both buttons before the
       // first friend is selected.
       UnderBtnRander();
       
       // The screen always opens on the first friend, whatever its lock state.
       ChangeRole(RoleUnderBtn[baiLuozhuMod_SR.id], baiLuozhuMod_SR);
   
       // Only the first friend's panel is reset to its button row. The second panel keeps whatever
       // gift-scroll state it had.
       OnEnableButton(baiLuozhuMod_SR);
       GameMgr.Instance.ByChipingLerp();

       // Subscribed here and removed in OnDisable, so reopening the screen never stacks a second
       // VideoCallback.
       EventSystems.Stimulate += VideoCallback;
       

    }
    
    private void Start()
    {
        // Start runs once in the component's life, so these fixed listeners are added a single
        // time. Panel button listeners are reset separately in RoleButtonOnClick.
        OnClick();
    }

    

    // Update is called once per frame
    void Update()
    {
        // Drives the 5-second timeout of the talk bubble.
        TalkContentClose();
    }

    void OnApplicationFocus(bool focus)
    {
        // On focus loss only the friends data is saved. Player data is saved in OnDisable and
        // SliderRander.
        if (!focus)
        {
            
            LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);
        }
    }

    void OnApplicationQuit()
    {
        LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);
    }

    private void OnDisable()
    {
        // Closing the screen through returnUpBtn deactivates this object, which runs this save and
        // the unsubscribe.
        LocalDataMgr.Instance.SavePlayerData(playerSaveData);
        LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);
        EventSystems.Stimulate -= VideoCallback;
    }

    void LoadObj()
    {
        //Layer1
        unUsedExperience = transform.Find("Title/UnusedExperience").GetComponent<Text>();
       
        // Every child is found by path. A renamed child makes Transform.Find return null, and the
        // GetComponent or gameObject access that follows throws.
        returnUpBtn = transform.Find("Title/UnusedExperience/ReturnUpBtn").GetComponent<Button>();
       
        giftNumberWindow = transform.Find("GiftNoNumberWindow").gameObject;

        endPosObj = transform.Find("EndPos").gameObject;
        
        
        //Layer2
        Role1 = transform.Find("UnderGround/RoleScroll/Viewport/Content/Role1").GetComponent<Button>();
        Role2 = transform.Find("UnderGround/RoleScroll/Viewport/Content/Role2").GetComponent<Button>();


        // "RoleIm" holds the animations and "RoleContent" holds the interactive panels. Both are
        // toggled per friend in ChangeRole.
        baiLuozhuAni_SR = transform.Find("RoleIm/BaiLuoZhu").gameObject;
        baiLuozhuAni_SSR = transform.Find("RoleIm/BaiLuozhu_SSR").gameObject;
        baiLuozhu_SR = transform.Find("RoleContent/BaiLuozhu_SR").gameObject;
        baiLuozhu_SSR = transform.Find("RoleContent/BaiLuozhu_SSR").gameObject;

        GiveGiftTipsObj = transform.Find("UnderGround/GiveGiftTips").gameObject;
        
    }

    private void InitDic()
    {
        
        // Dictionary.Add throws on a key that already exists, so the maps must be cleared before
        // each refill. The two friends must also have different ids.
        RoleDicObj.Clear();
        RoleDicAni.Clear();
        RoleUnderBtn.Clear();
        BaiLuozhuTalent.Clear();
        
        
        // List position 0 always maps to the SR objects and position 1 to the SSR objects,
        // whatever the ids are.
        RoleDicObj.Add(friendsSaveData.friendsList[0].id, baiLuozhu_SR);
        RoleDicObj.Add(friendsSaveData.friendsList[1].id, baiLuozhu_SSR);
        RoleDicAni.Add(friendsSaveData.friendsList[0].id, baiLuozhuAni_SR);
        RoleDicAni.Add(friendsSaveData.friendsList[1].id, baiLuozhuAni_SSR);
        RoleUnderBtn.Add(friendsSaveData.friendsList[0].id, Role1.gameObject);
        RoleUnderBtn.Add(friendsSaveData.friendsList[1].id, Role2.gameObject);

        // Gives each friend id its four-entry talent table for JudgeTalent.
        BaiLuozhuTalent.Add(friendsSaveData.friendsList[0].id, BaiLuozhuSRTalent);
        BaiLuozhuTalent.Add(friendsSaveData.friendsList[1].id, BaiLuozhuSSRTanlent);
    }

    void OnClick()
    {
        // Tells the LoginUI on the sibling "LoginPage" to update its button, then hides this
        // screen, which triggers the OnDisable save.
        returnUpBtn.onClick.AddListener((() =>
        {
            transform.parent.transform.Find("LoginPage").GetComponent<LoginUI>().ChangeFriendsShipBtnGold();
            gameObject.SetActive(false);
        }));
        
        // Closing the popup grants nothing. Gift charges change only in VideoCallback.
        giftNumberWindow.transform.Find("GiftAdvWindow/Close").GetComponent<Button>().onClick.AddListener((() =>
        {
            giftNumberWindow.SetActive(false);
        }));

        // Only starts the video. The reward is applied in VideoCallback, which OnEnable subscribes
        // to EventSystems.Stimulate.
        giftNumberWindow.transform.Find("GiftAdvWindow/WatchAdv").GetComponent<Button>().onClick.AddListener((() =>
        {
            Debug.Log("观看广告");
            ADMgr.Instance.showVideo();

        }));
        
        //选切换角色
        Role1.onClick.AddListener((() =>
        {
            // Both selector handlers call ChangeRole for their fixed friend, whether it is locked
            // or not. ChangeRole decides what to show.
            ChangeRole(RoleUnderBtn[baiLuozhuMod_SR.id], baiLuozhuMod_SR);
      
          
        }));
        
        Role2.onClick.AddListener((() =>
        {
            ChangeRole(RoleUnderBtn[baiLuozhuMod_SSR.id], baiLuozhuMod_SSR);
         
        }));
    }

    //看视频回调
    void VideoCallback(bool isOk)
    {
        Debug.Log("羁绊激励视频播放回调"+ isOk.ToString());
        // The callback may run off the main thread, so all model and UI work is queued through
        // UnityMainThread.Execute.
        if (isOk)
        {
             //异步操作
             UnityMainThread.Execute((() =>
             {
                 // Compares whichRole with 0 and 1 as ids. The reward goes to the friend on
                 // screen.
                 if (whichRole == 0)
                 {

                     // Worked example after a daily reset, which sets watchAdvGiftNumber to 5:
                     // with 0 charges, one video gives giftNumber 5, giftNumberMax 5 and a next
                     // reward of 7. A second video then gives 7/7 and a next reward of 9.
                     baiLuozhuMod_SR.giftNumber += baiLuozhuMod_SR.watchAdvGiftNumber;
                     baiLuozhuMod_SR.giftNumberMax = baiLuozhuMod_SR.watchAdvGiftNumber;
                     baiLuozhuMod_SR.watchAdvGiftNumber += 2;
                    
                     // The label update and popup close are queued as a further main-thread task
                     // after the model change.
                     UnityMainThread.Execute((() =>
                     {
                         baiLuozhu_SR.transform.Find("GiftNumber/Text").GetComponent<Text>().text =
                             "今日次数：" + baiLuozhuMod_SR.giftNumber.ToString() + "/" +
                             baiLuozhuMod_SR.giftNumberMax.ToString();
                         giftNumberWindow.SetActive(false);
                     }));


                 }
                 else if (whichRole == 1)
                 {
                     baiLuozhuMod_SSR.giftNumber += baiLuozhuMod_SSR.watchAdvGiftNumber;
                     baiLuozhuMod_SSR.giftNumberMax = baiLuozhuMod_SSR.watchAdvGiftNumber;
                     baiLuozhuMod_SSR.watchAdvGiftNumber += 2;
                     UnityMainThread.Execute((() =>
                     {
                         baiLuozhu_SSR.transform.Find("GiftNumber/Text").GetComponent<Text>().text =
                             "今日次数：" + baiLuozhuMod_SSR.giftNumber.ToString() + "/" +
                             baiLuozhuMod_SSR.giftNumberMax;
                         giftNumberWindow.SetActive(false);
                     }));
                 }

                 // Tags the reward report as test package, "mofa" scene or "xiuxian" scene, in
                 // that order of precedence.
                 Dictionary<string, string> eventInfo = new Dictionary<string, string>();
                 if (GameMgr.Instance.isTestPackage)
                 {
                     eventInfo.Add("tapTest", "jiban");
                 }
                 else
                 {
                     if (GameMgr.Instance.IsNewFantasyWorldScene())
                     {
                         eventInfo.Add("mofa", "jiban");
                     }
                     else
                     {
                         eventInfo.Add("xiuxian", "jiban");
                     }
                 }


                 // Sent on every successful video, whichever friend received the reward.
                 UmengMgr.Instance.RewardAD(eventInfo);
                 

             }));

        }
        else
        {
            // A failed or skipped video only logs. No charges are added.
            Debug.Log("奖励领取失败");
        }
    }
    
   
   

    //获取时间
    private void LoadTime()
    {
        //获取当前电脑的时间
        DateTime currentDate = DateTime.Now;
        //获取存储里的时间
        DateTime upDateTime = Convert.ToDateTime(GameMgr.Instance.playerSaveData.upDateTime);
        // Convert.ToDateTime returns DateTime.MinValue for a null string, so a save with no stored
        // time refills at once. A string that cannot be parsed throws FormatException.
        if (currentDate  > upDateTime)
        {
            //判断时间
            baiLuozhuMod_SR.giftNumber += 3;
            // Leftover charges carry over. For example, 1 unused charge becomes 4, and the counter
            // reads 4/4.
            baiLuozhuMod_SR.giftNumberMax = baiLuozhuMod_SR.giftNumber;
            // Resets the ad reward so the day's first video grants 5 charges again.
            baiLuozhuMod_SR.watchAdvGiftNumber = 5;
            
            baiLuozhuMod_SSR.giftNumber += 3;
            baiLuozhuMod_SSR.giftNumberMax = baiLuozhuMod_SSR.giftNumber;
            baiLuozhuMod_SSR.watchAdvGiftNumber = 5;

            // The next refill is due at the next local midnight. It is stored with the current
            // culture's ToString and parsed back in the same way above.
            GameMgr.Instance.playerSaveData.upDateTime = DateTime.Today.AddHours(24d).ToString();

        }
        
    }
  
    //切换角色
    void ChangeRole(GameObject whichButton,FriendsModel whichRoleMod)
    {
        //关掉全部图片
        foreach (var t in friendsSaveData.friendsList)
        {
            // Resets every friend first: panel and animation hidden, button image enabled, "Grode"
            // highlight off. The branches below then set up only the chosen friend.
            RoleDicObj[t.id].SetActive(false);
            RoleDicAni[t.id].SetActive(false);
            RoleUnderBtn[t.id].GetComponent<Image>().enabled = true;
            RoleUnderBtn[t.id].transform.Find("Grode").gameObject.SetActive(false);
        }

        //具体情况
        bool friendsOption = false;
        
        // whetherLock is 0 for locked, 1 for unlocked, and any other value for awaiting unlock.
        // Only the unlocked state shows the detail panel; the others show just the animation.
        if (whichRoleMod.whetherLock == 0)//表示未解锁
        {
            friendsOption = false;
            
            Debug.Log("未解锁状态");
            // Locked: shows the lock icon and no particles.
            RoleUnderBtn[whichRoleMod.id].transform.Find("Lock").gameObject.SetActive(true);
            RoleUnderBtn[whichRoleMod.id].transform.Find("Particle System").gameObject.SetActive(false);
           
            //show role
            RoleDicAni[whichRoleMod.id].SetActive(true);
            
            //open 底部选项
            RoleUnderBtn[whichRoleMod.id].GetComponent<Image>().enabled = true;
           RoleUnderBtn[whichRoleMod.id].transform.Find("Grode").gameObject.SetActive(false);
        }else if(whichRoleMod.whetherLock == 1)//表示解锁
        {
            friendsOption = true;
            Debug.Log("解锁状态");
            RoleUnderBtn[whichRoleMod.id].transform.Find("Lock").gameObject.SetActive(false);
            RoleUnderBtn[whichRoleMod.id].transform.Find("Particle System").gameObject.SetActive(false);
            
            //show role
            RoleDicAni[whichRoleMod.id].SetActive(true);
            
            //open 底部选项
            RoleUnderBtn[whichRoleMod.id].GetComponent<Image>().enabled = false;//enabled只是图片不显示 但确确实实存在
            // Unlocked: the button image is hidden and the "Grode" child is shown in its place.
            RoleUnderBtn[whichRoleMod.id].transform.Find("Grode").gameObject.SetActive(true);
        }
        else//表示待解锁
        {
            // Awaiting unlock: shows particles and starts the unlock sequence. Each selection in
            // this state starts another UnLockAni until it finishes.
            friendsOption = false;
            
            Debug.Log("待解锁状态");
            RoleUnderBtn[whichRoleMod.id].transform.Find("Lock").gameObject.SetActive(false);
            RoleUnderBtn[whichRoleMod.id].transform.Find("Particle System").gameObject.SetActive(true);
            
            //show role
            RoleDicAni[whichRoleMod.id].SetActive(true);
            
            //open 底部选项
            RoleUnderBtn[whichRoleMod.id].GetComponent<Image>().enabled = true;//enabled只是图片不显示 但确确实实存在
            RoleUnderBtn[whichRoleMod.id].transform.Find("Grode").gameObject.SetActive(false);
            
            //特效颜色
            var particleColor = RoleUnderBtn[whichRoleMod.id].transform.Find("Particle System").GetComponent<ParticleSystem>().main;
            // White particle start color with alpha 31/255, about 0.12, so the particles are
            // faint.
            particleColor.startColor = new Color(1, 1, 1, 31/255f);
            
            
            // UnLockAni changes the state to unlocked about 2.5 seconds later and calls ChangeRole
            // again.
            StartCoroutine(UnLockAni(whichRoleMod));
            
        }

        //最开始加载的界面
        RoleDicObj[whichRoleMod.id].SetActive(friendsOption);
        // Runs before whichRole changes. It reads only the model, so the order does not affect the
        // talent it writes.
        JudgeTalent(whichRoleMod);
        // From here on, PlayAnim, VideoCallback and EatItemAddExp act on this friend.
        whichRole = whichRoleMod.id;

        
        //赋值按钮
        RoleButtonOnClick(whichRoleMod, RoleDicObj[whichRoleMod.id], RoleDicAni[whichRoleMod.id]);
        // Also saves both save objects, so every friend switch is persisted.
        SliderRander(RoleDicObj[whichRoleMod.id], whichRoleMod);
        // Hearts and handles are drawn from the levelStage that JudgeTalent just used.
        RanderUnlockTalent(RoleDicObj[whichRoleMod.id], whichRoleMod);

    }

    /// <summary>
    /// Runs on real time (WaitForSecondsRealtime), so a timeScale of 0 does not stall the unlock.
    /// </summary>
    private IEnumerator UnLockAni(FriendsModel whichMod)
    {
        // The nested particle child is hidden at once. Its parent is hidden 1 second later, and
        // the state changes after another 1.5 seconds.
        RoleUnderBtn[whichMod.id].transform.Find("Particle System/Particle System").gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(1.0f);
        RoleUnderBtn[whichMod.id].transform.Find("Particle System").gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(1.5f);
        // Uses the id as a list index. The change lands in the shared save data that the OnDisable
        // and SliderRander saves write out.
        friendsSaveData.friendsList[whichMod.id].whetherLock = 1;
        UnderBtnRander();
       // whetherLock is now 1, so the repeated ChangeRole takes the unlocked branch and does not
       // start another coroutine.
       ChangeRole(RoleDicObj[whichMod.id], whichMod);
    }
    
    //判断天赋
    private void JudgeTalent(FriendsModel whichMod)
    {
        //更改这个角色当前选项的天赋然后去SetTalent
        switch (whichMod.id)
        {
            // Id 0 writes GameMgr.RoleTalent and id 1 writes RoleSSRTalent. A levelStage outside 0
            // to 3 throws IndexOutOfRangeException.
            case 0:
                GameMgr.Instance.RoleTalent = BaiLuozhuSRTalent[whichMod.levelStage];
                break;
            case 1:
                GameMgr.Instance.RoleSSRTalent = BaiLuozhuSSRTanlent[whichMod.levelStage];
                break;
        }

        // Example: the second friend at levelStage 2 gets BaiLuozhuSSRTanlent[2], which is 95.
        whichMod.localUnlockTalent = BaiLuozhuTalent[whichMod.id][whichMod.levelStage];
    }
    
    //切换角色的时候button传值
    void RoleButtonOnClick(FriendsModel whichModel,GameObject whichRoleObj,GameObject whichRoleAni)
    {
        // ChangeRole runs on every switch and opening, so the listeners of the last run go first
        // and each tap runs its handler once.
        foreach (string button in new[] { "TalkGift/Button/TalkBtn", "TalkGift/Button/GiftBtn", "TalkGift/GiftScroll/Close",
                     "LevelHeart/Progress/ProgressLevel1/Level5Heart", "LevelHeart/Progress/ProgressLevel2/Level15Heart", "LevelHeart/Progress/ProgressLevel3/Level20Heart" })
        {
            // RemoveAllListeners clears only listeners added from script. Listeners set in the
            // Inspector stay.
            whichRoleObj.transform.Find(button).GetComponent<Button>().onClick.RemoveAllListeners();
        }
        whichRoleObj.transform.Find("TalkGift/Button/TalkBtn").GetComponent<Button>().onClick.AddListener((() =>
        {
            // Restarts the 5-second countdown that TalkContentClose uses to hide the bubble.
            talkContentTime = 0;
            whichRoleObj.transform.Find("TalkContent/ContentText").gameObject.SetActive(true);
            // The upper bound of the int Random.Range is exclusive, so the result is 1 to 5. The
            // same value picks both the animation and the talk line.
            int randomSpineAnim = UnityEngine.Random.Range(1, 6);
            // PlayAnim chooses its Spine path by whichRole, not by whichModel. ChangeRole keeps
            // the two matching.
            PlayAnim(whichRoleAni, randomSpineAnim);
            switch (whichModel.id)
            {
               
                
                case 0:
                    // Row is the random value for the first friend, 1 to 5, and the value plus 5
                    // for the second, 6 to 10. The column is FriendsShipMgr.week, so arrayTalkData
                    // needs at least 11 rows.
                    whichRoleObj.transform.Find("TalkContent/ContentText/Text").GetComponent<Text>().text = FriendsShipMgr.Instance.arrayTalkData[randomSpineAnim][FriendsShipMgr.Instance.week];
                    break;
                case 1:
                    whichRoleObj.transform.Find("TalkContent/ContentText/Text").GetComponent<Text>().text = FriendsShipMgr.Instance.arrayTalkData[randomSpineAnim + 5][FriendsShipMgr.Instance.week];
                    break;
            }

        }));    
        
        // Swaps the talk and gift button row for the gift scroll. The Close handler below swaps
        // them back.
        whichRoleObj.transform.Find("TalkGift/Button/GiftBtn").GetComponent<Button>().onClick.AddListener((()  =>
        {
            whichRoleObj.transform.Find("TalkGift/Button").gameObject.SetActive(false);
            whichRoleObj.transform.Find("TalkGift/GiftScroll").gameObject.SetActive(true);
          
        }));   
        
        // OnEnableButton does the same reset when the screen opens.
        whichRoleObj.transform.Find("TalkGift/GiftScroll/Close").GetComponent<Button>().onClick.AddListener((()  =>
        {
            
            whichRoleObj.transform.Find("TalkGift/Button").gameObject.SetActive(true);
            whichRoleObj.transform.Find("TalkGift/GiftScroll").gameObject.SetActive(false);
          
        }));
        
        //新增 
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Button>().onClick.AddListener((()  =>
        {
            // A heart still showing LevelHeart[0] is unreached, so the tap does nothing. A reached
            // heart shows the talent tip and swaps to its highlight sprite.
            if (whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite !=
                LevelHeart[0])
            {
                whichRoleObj.transform.Find("TalentTips/LocalTalent").gameObject.SetActive(true);
                switch (whichModel.id)
                {
                    case 0:
                        // A scene named "HK" gets traditional-Chinese text; every other scene gets
                        // simplified Chinese. The three heart handlers follow this same pattern.
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv1.喂你金丹（白洛竹會在你壽終正寢前幫助你）";
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv1.喂你金丹（白洛竹会在你寿终正寝前帮助你）";
                        }
                        
                        break;
                    case 1:
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv1.白洛竹的守護（鎖定一條天賦）";
                            
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv1.白洛竹的守护（刷新天赋时锁定一条天赋）";
                        }
                    
                        break;
                }
            
                // SetNativeSize resizes the Image to the new sprite, since the sprites may differ
                // in size. OnPointerClick later restores the sprite through RanderUnlockTalent.
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite = LevelHeart[4];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().SetNativeSize();
            
            }
            
        }));    
        
        //新增 
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Button>().onClick.AddListener((()  =>
        {
            // Same rule for the second heart, which is reached at levelStage 2 or above.
            if (whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite !=
                LevelHeart[0])
            {
                whichRoleObj.transform.Find("TalentTips/LocalTalent").gameObject.SetActive(true);
                switch (whichModel.id)
                {
                   
                    case 0:
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv2.喂你金丹（白洛竹會在你壽終正寢前幫助你）";
                           
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv2.喂你金丹（白洛竹会在你寿终正寝前帮助你）";
                        }
                        break;
                    
                    case 1:
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv2.白洛竹的守護（鎖定兩條天賦）";
                            
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv2.白洛竹的守护（刷新天赋时锁定两条天赋）";
                        }
                        break;
                }
            
                // Highlight sprite for the second heart.
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite = LevelHeart[5];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().SetNativeSize();
            }
            
        }));       
       
        //新增
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Button>().onClick.AddListener((()  =>
        {
            // Same rule for the third heart, which RanderUnlockTalent marks reached only at
            // levelStage 3.
            if (whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite !=
                LevelHeart[0])
            {
                whichRoleObj.transform.Find("TalentTips/LocalTalent").gameObject.SetActive(true);
                switch (whichModel.id)
                {
                    case 0:
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv3.喂你金丹（白洛竹會在你壽終正寢前幫助你）";
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv3.喂你金丹（白洛竹会在你寿终正寝前帮助你）";
                        }
                        break;
                       
                    case 1:
                        if (GameMgr.Instance.scene.name == "HK")
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text = "Lv3.白洛竹的守護（鎖定三條天賦）";
                            
                        }
                        else
                        {
                            whichRoleObj.transform.Find("TalentTips/LocalTalent/Text").GetComponent<Text>().text =  "Lv3.白洛竹的守护（刷新天赋时锁定三条天赋）";
                        }
                        break;
                }
            
                // Highlight sprite for the third heart.
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite = LevelHeart[6];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().SetNativeSize();
            }
            
        }));    
        
    }

    //在界面开启时页面是赠送 不是对话
    void OnEnableButton(FriendsModel whichModel)
    {
        // Shows the talk and gift button row and hides the gift scroll.
        RoleDicObj[whichModel.id].transform.Find("TalkGift/Button").gameObject.SetActive(true);
        RoleDicObj[whichModel.id].transform.Find("TalkGift/GiftScroll").gameObject.SetActive(false);
    }
    
    void TextRander()
    {
        // Same "HK" scene text switch as the heart tips.
        if (GameMgr.Instance.scene.name == "HK")
        {
            unUsedExperience.text = "靈元："+ playerSaveData.unExperience;
        }
        else
        {
            unUsedExperience.text = "灵元："+ playerSaveData.unExperience;
        }
       
    }

    //底下按钮渲染 解锁和 锁住 代锁
    void UnderBtnRander()
    {
        // Same lock and particle rule as ChangeRole, applied to every button without touching
        // highlight or panel visibility.
        for (int i = 0; i < friendsSaveData.friendsList.Count; i++)
        {
            if (friendsSaveData.friendsList[i].whetherLock == 0) //锁住状态
            {
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Lock").gameObject.SetActive(true);
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Particle System").gameObject.SetActive(false);

            }
            else if (friendsSaveData.friendsList[i].whetherLock == 1) //解锁状态
            {
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Lock").gameObject.SetActive(false);
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Particle System").gameObject.SetActive(false);
            }

            else //待锁状态
            {
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Lock").gameObject.SetActive(false);
                RoleUnderBtn[friendsSaveData.friendsList[i].id].transform.Find("Particle System").gameObject.SetActive(true);
            }
        }
        
        // Badges are assigned by list position, the first panel always gets SROrSSR[0], and they
        // do not depend on lock state.
        RoleDicObj[friendsSaveData.friendsList[0].id].transform.Find("Level_SR").GetComponent<UnityEngine.UI.Image>().sprite = SROrSSR[0];
        RoleDicObj[friendsSaveData.friendsList[1].id].transform.Find("Level_SR").GetComponent<UnityEngine.UI.Image>().sprite = SROrSSR[1];
        // Only the second friend changes art with its state: locked shows "RoleShadowNo", unlocked
        // shows "bailuozhu2", and awaiting unlock shows "AwABaiLuoZhu".
        if (friendsSaveData.friendsList[1].whetherLock == 0)
        {
            RoleUnderBtn[friendsSaveData.friendsList[1].id].GetComponent<Image>().sprite = BaiSSRIcon[0];
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("bailuozhu2").gameObject.SetActive(false);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("AwABaiLuoZhu").gameObject.SetActive(false);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("RoleShadowNo").gameObject.SetActive(true);
        }
        else if (friendsSaveData.friendsList[1].whetherLock == 1)
        {
            
            RoleUnderBtn[friendsSaveData.friendsList[1].id].GetComponent<Image>().sprite = BaiSSRIcon[1];
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("bailuozhu2").gameObject.SetActive(true);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("AwABaiLuoZhu").gameObject.SetActive(false);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("RoleShadowNo").gameObject.SetActive(false);
        }
        else
        {
            RoleUnderBtn[friendsSaveData.friendsList[1].id].GetComponent<Image>().sprite = BaiSSRIcon[0];
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("bailuozhu2").gameObject.SetActive(false);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("AwABaiLuoZhu").gameObject.SetActive(true);
            RoleDicAni[friendsSaveData.friendsList[1].id].transform.Find("RoleShadowNo").gameObject.SetActive(false);
        }
        
        // The icon sprite may have changed above, so the button is resized to it.
        RoleUnderBtn[friendsSaveData.friendsList[1].id].GetComponent<Image>().SetNativeSize();

    }

    //Slider渲染
    void SliderRander(GameObject whichRoleObj,FriendsModel whichModel)
    {
        //底下Slider
        if (GameMgr.Instance.scene.name == "HK")
        {
            // Gift counter as "remaining/max", for example 4/4 after a refill with one charge left
            // over.
            whichRoleObj.transform.Find("GiftNumber/Text").GetComponent<Text>().text =
                "今日次數：" + whichModel.giftNumber.ToString() + "/" + whichModel.giftNumberMax.ToString();
        }
        else
        {
            whichRoleObj.transform.Find("GiftNumber/Text").GetComponent<Text>().text =
                "今日次数：" + whichModel.giftNumber.ToString() + "/" + whichModel.giftNumberMax.ToString();
        }
        
        
        whichRoleObj.transform.Find("LocalExperienceSlider/NowLevel").GetComponent<Text>().text =
            "Lv." + whichModel.localLevel.ToString();
        // A Unity Slider clamps value to its range, so maxValue is set before value; setting them
        // the other way round could clip the value to the old maximum.
        whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().maxValue =
            whichModel.localLevelAllFavorability;
        whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value =
            whichModel.localLevelHaveFavorability;
        
        
        //上面Slider赋值

        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().maxValue =
            whichModel.entireLevelAllFavorabilityFrist;
        // Each stage bar shows its own filled amount against its own total. WhichSlider keeps a
        // completed bar at its maximum.
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value =
            whichModel.entireLevelHaveFavorabilityFrist;
      
        
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().maxValue =
            whichModel.entireLevelAllFavorabilitySecond;
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value =
            whichModel.entireLevelHaveFavorabilitySecond;
        
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3").GetComponent<Slider>().maxValue =
            whichModel.entireLevelAllFavorabilityThird;
        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3").GetComponent<Slider>().value =
            whichModel.entireLevelHaveFavorabilityThird;

        // Runs again because WhichSlider may have just raised levelStage.
        JudgeTalent(whichModel);
        
        
        
        //重新存一次存档
        LocalDataMgr.Instance.SavePlayerData(playerSaveData);
        // SliderRander ends each friend switch and each gift's bar animation, so every change is
        // saved here.
        LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);

    }

    void TalkContentClose()
    {
        // The timer keeps growing after 5 seconds, so both bubbles are hidden every frame until
        // TalkBtn resets it.
        talkContentTime += Time.deltaTime;
        if (talkContentTime > 5)
        {
            baiLuozhu_SR.transform.Find("TalkContent/ContentText").gameObject.SetActive(false);
            baiLuozhu_SSR.transform.Find("TalkContent/ContentText").gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that reaches this object closes both talent tips. RanderUnlockTalent then
        // replaces any heart highlight sprite with the stage sprite.
        baiLuozhu_SR.transform.Find("TalentTips/LocalTalent").gameObject.SetActive(false);
        baiLuozhu_SSR.transform.Find("TalentTips/LocalTalent").gameObject.SetActive(false);
        RanderUnlockTalent(baiLuozhu_SR,baiLuozhuMod_SR );
        RanderUnlockTalent(baiLuozhu_SSR,baiLuozhuMod_SSR );
    }

    //点道具加经验
    public void EatItemAddExp(int price, int giftExp)
    {
        
        // The charge check comes first: with no charges the ad popup opens and no currency is
        // taken. Example: 100 currency, price 30 and 2 charges become 70 and 1.
        if (friendsSaveData.friendsList[whichRole].giftNumber > 0)
        {
            if (playerSaveData.unExperience >= price)
            {
                playerSaveData.unExperience -= price;
                friendsSaveData.friendsList[whichRole].giftNumber -= 1;
                //拖动等级
                LocalSlider(giftExp);
                
            }
            else
            {
                Debug.Log("你的灵元不够了");
            }
        }
        else
        {
            giftNumberWindow.SetActive(true);
        }
        
        
         
        // Runs in every branch, so the currency label is refreshed even when nothing was spent.
        TextRander();
    }
    
    private IEnumerator PlayDGAni(int giftExp)
    {
        // Scales up over 0.5 seconds, then starts shrinking after 0.4 seconds of real time, so the
        // two DOScale tweens overlap for 0.1 seconds.
        endPosObj.GetComponent<Image>().transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
        endPosObj.transform.Find("Text").GetComponent<Text>().text = giftExp.ToString();
        yield return new WaitForSecondsRealtime(0.4f);
        endPosObj.GetComponent<Image>().transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f);
    } 
    
    //局部
    
    //局部滑动
    List<int> localLevelNumber = new List<int>();

    private void LocalSlider(int giftExp)
    {
        // Counts level-ups from this gift. OnLocalValueChange runs one fill-and-reset pass for
        // each.
        int howLevelOrNot = 0;
        // Cleared so the labels recorded for the previous gift are not reused.
        localLevelNumber.Clear();
        // Level 20 is the cap. The loop condition also stops at 20 partway through a multi-level
        // gain.
        if (friendsSaveData.friendsList[whichRole].localLevel < 20)
        {
            //加局部经验
            friendsSaveData.friendsList[whichRole].localLevelHaveFavorability += giftExp;
            // Example: level 3 with 80 of 100 and a gift of 50 gives 130, which reaches level 4
            // with 30 carried over into the amount that GetAllFavorability returns for level 4.
            // The loop repeats while the carry still meets the new requirement.
            while (friendsSaveData.friendsList[whichRole].localLevelHaveFavorability >=
                   friendsSaveData.friendsList[whichRole].localLevelAllFavorability
                   && friendsSaveData.friendsList[whichRole].localLevel < 20)
            {
                //如果这个已经获得的经验大于这个等级的经验可以进行升阶
                howLevelOrNot += 1;
                friendsSaveData.friendsList[whichRole].localLevel += 1; //等级
                localLevelNumber.Add(friendsSaveData.friendsList[whichRole].localLevel); //Lv1 Lv2
                int remainderFavorability = friendsSaveData.friendsList[whichRole].localLevelHaveFavorability -
                                            friendsSaveData.friendsList[whichRole].localLevelAllFavorability;
                // The current amount is zeroed and then given the remainder, so exp past the
                // threshold goes to the next level.
                friendsSaveData.friendsList[whichRole].localLevelHaveFavorability = 0;
                friendsSaveData.friendsList[whichRole].localLevelAllFavorability =
                    Utility.GetAllFavorability(friendsSaveData.friendsList[whichRole].localLevel,
                        friendsSaveData.friendsList[whichRole].id);
                friendsSaveData.friendsList[whichRole].localLevelHaveFavorability += remainderFavorability;
            }

            //Slider
            WhichSlider(giftExp, RoleDicObj[whichRole], friendsSaveData.friendsList[whichRole]);
            // Runs at the same time as the stage-bar coroutine that WhichSlider started in the
            // line above.
            StartCoroutine(OnLocalValueChange(howLevelOrNot,RoleDicObj[whichRole], friendsSaveData.friendsList[whichRole]));
        }
        else
        {
            // At the cap the local bar is pinned full. WhichSlider gets 0 exp, so it only
            // recomputes levelStage and redraws.
            friendsSaveData.friendsList[whichRole].localLevelHaveFavorability =
                friendsSaveData.friendsList[whichRole].localLevelAllFavorability;
            WhichSlider(0, RoleDicObj[whichRole], friendsSaveData.friendsList[whichRole]);
            StartCoroutine(OnLocalValueChange(0,RoleDicObj[whichRole], friendsSaveData.friendsList[whichRole]));
        }
        

    }

    private IEnumerator OnLocalValueChange(int howLevel,GameObject whichRoleObj,FriendsModel whichModel)
    {
        // One pass per level-up: the bar fills to its old maximum, the level label is updated, and
        // the bar drops to 0.
        if (howLevel > 0)
        {
            for (int i = 0; i < howLevel; i++)
            {
                int jump =50;
                // The cast applies before integer division. A gap of 300 moves 6 per step, and a
                // gap under 50 moves 0.
                var delta = (int)(whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().maxValue-whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value) / jump;
      
                for (var j = 0; j < jump; ++j)
                {
                    whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value +=  delta;
                    // WaitForSeconds follows scaled time, so these 50 steps last about 0.5 seconds
                    // at normal speed and pause when timeScale is 0.
                    yield return new WaitForSeconds(0.01f);
                }

                // Shows the level reached on pass i. If no level was recorded for that pass, the
                // model's level is shown without the "Lv." prefix.
                if (localLevelNumber.Count > 0 && localLevelNumber.Count > i)
                {
                    whichRoleObj.transform.Find("LocalExperienceSlider/NowLevel").GetComponent<Text>().text =
                        "Lv." + localLevelNumber[i].ToString();
                }
                else
                {
                    whichRoleObj.transform.Find("LocalExperienceSlider/NowLevel").GetComponent<Text>().text = whichModel.localLevel.ToString();
                }

                // Clears the bar for the next level or for the leftover fill.
                whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value = 0;
            }

            // Set only after all passes. Until now the bar kept the requirement of the level it
            // started at.
            whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().maxValue = whichModel.localLevelAllFavorability;
            
            
            //剩下的进行滑动渲染
            int jumpRe =50;
            // Animates from 0 up to the carried-over amount, with the same integer step rule as
            // above.
            var deltaRe = (int)(whichModel.localLevelHaveFavorability - whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value) / jumpRe;
            for (int j = 0; j < jumpRe; j++)
            {
                whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value += deltaRe;
                yield return new WaitForSeconds(0.01f);
            }

            // Snaps to the exact value, which truncated steps can fall short of.
            whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value =
                whichModel.localLevelHaveFavorability;
        }
        else
        {
            // No level-up: animate from the current value to the new amount.
            int jumpRe =50;
            var deltaRe = (int)(whichModel.localLevelHaveFavorability - whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value) / jumpRe;
            for (int j = 0; j < jumpRe; j++)
            {
                whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value +=  deltaRe;
                yield return new WaitForSeconds(0.01f);
            }

            whichRoleObj.transform.Find("LocalExperienceSlider").GetComponent<Slider>().value =
                whichModel.localLevelHaveFavorability;
        }

        StopCoroutine(OnLocalValueChange(howLevel, whichRoleObj, whichModel));
    }

    //具体阶段
    private void WhichSlider(int giftExp,GameObject whichRoleObj,FriendsModel whichModel)
    {
        // Hides the talk bubble so it does not stay over the bars while they change.
        whichRoleObj.transform.Find("TalkContent/ContentText").gameObject.SetActive(false);
            // 0 means no stage completed with this gift. 1 to 3 name the stage that just
            // completed, which tells OnAllValueChange to finish that bar first.
            int whichChangeStage = 0;//哪一个阶段
        // Stages fill strictly in order. The first bar that is not full gets the whole gift.
        if (whichModel.entireLevelHaveFavorabilityFrist < whichModel.entireLevelAllFavorabilityFrist
        )
        {
            whichModel.levelStage = 0;//目前大阶段
            //第一次5级 下面是第一次滑动值计算
            whichModel.entireLevelHaveFavorabilityFrist += giftExp;
            
            
            // Example: the first bar needs 100 and has 90, and a gift of 30 gives 120. The stage
            // becomes 1, the first bar is capped at 100, and 20 carries into the second bar.
            if (whichModel.entireLevelHaveFavorabilityFrist >= whichModel.entireLevelAllFavorabilityFrist)
            {
                //大于说明第一次滑动值已经加满
                whichChangeStage = 1;
                            
                whichModel.levelStage = 1;//目前大阶段

                int remainderFavorability = whichModel.entireLevelHaveFavorabilityFrist -
                                            whichModel.entireLevelAllFavorabilityFrist;//剩余经验值
                whichModel.entireLevelHaveFavorabilityFrist = whichModel.entireLevelAllFavorabilityFrist;

                whichModel.entireLevelHaveFavorabilitySecond += remainderFavorability;

            }
        }
        else if(whichModel.entireLevelHaveFavorabilitySecond < whichModel.entireLevelAllFavorabilitySecond)
        {
            // Reached only when the first bar is already full.
            whichModel.levelStage = 1;//目前大阶段
            //第二次15级 下面是第一次滑动值计算
            whichModel.entireLevelHaveFavorabilitySecond += giftExp;
            
            // Overflow carries into the third bar, as it does from the first bar into the second.
            if (whichModel.entireLevelHaveFavorabilitySecond >= whichModel.entireLevelAllFavorabilitySecond)
            {
                whichChangeStage = 2;
                whichModel.levelStage = 2;//目前大阶段
                int remainderFavorability = whichModel.entireLevelHaveFavorabilitySecond- whichModel.entireLevelAllFavorabilitySecond;//剩余经验值
                whichModel.entireLevelHaveFavorabilitySecond = whichModel.entireLevelAllFavorabilitySecond;

                whichModel.entireLevelHaveFavorabilityThird += remainderFavorability;

            }
        }else if (whichModel.entireLevelHaveFavorabilityThird < whichModel.entireLevelAllFavorabilityThird)
        {
            whichModel.levelStage = 2;//目前大阶段

            //第三次20级
            whichModel.entireLevelHaveFavorabilityThird += giftExp;
            
            // Filling the third bar sets levelStage to 3. Any overflow is dropped and the bar is
            // capped at its maximum.
            if (whichModel.entireLevelHaveFavorabilityThird >= whichModel.entireLevelAllFavorabilityThird)
            {
                whichChangeStage = 3;
                whichModel.levelStage = 3;//目前大阶段

                whichModel.entireLevelHaveFavorabilityThird = whichModel.entireLevelAllFavorabilityThird;
            }
        }
        else
        {
            // All three bars are full, so the exp is ignored and levelStage stays at 3.
            whichModel.levelStage = 3;//目前大阶段

            Debug.Log("此角色您已升到满级");
        }
        
        // The animation starts with the new levelStage, and the hearts are redrawn right away
        // instead of waiting for it to finish.
        StartCoroutine(OnAllValueChange(whichChangeStage,whichRoleObj, whichModel));
        RanderUnlockTalent(whichRoleObj,whichModel );

    }

    private IEnumerator OnAllValueChange(int changeStage,GameObject whichRoleObj,FriendsModel whichModel) 
    {
        // Every bar animation uses 50 steps. The cast and integer division rule from
        // OnLocalValueChange applies here too.
        int jump =50;
     // Chooses by the new levelStage. changeStage tells whether the previous bar also has to be
     // finished first.
     switch (whichModel.levelStage)
        {
            case 0:
                // Stage 0: only the first bar moves.
                var deltaFirst_0 = (int)(whichModel.entireLevelHaveFavorabilityFrist - whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value) / jump;
                for (int i = 0; i < jump; ++i) 
                {
                    whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value += deltaFirst_0;
                    yield return new WaitForSeconds(0.01f);
                }
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value = whichModel.entireLevelHaveFavorabilityFrist;
                break;
            case 1:
                // The first bar just completed, so it is animated to full before the carry-over
                // fills the second bar.
                if (changeStage == 1)
                {
                    //表示大阶段发生滑块值更新
                    var deltaFirst_1 = (int)(whichModel.entireLevelHaveFavorabilityFrist - whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value) / jump;
                    for (int i = 0; i < jump; ++i)
                    {
                        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value += deltaFirst_1;
                        yield return new WaitForSeconds(0.01f);
                    }
                    whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1").GetComponent<Slider>().value = whichModel.entireLevelHaveFavorabilityFrist;
                }

                var deltaSecond_1 = (int)(whichModel.entireLevelHaveFavorabilitySecond - whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value) / jump;
                for (int i = 0; i < jump; ++i) 
                {
                    whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value += deltaSecond_1;
                    yield return new WaitForSeconds(0.01f);
                }
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value = whichModel.entireLevelHaveFavorabilitySecond;
              
                
               
                break;
            case 2:
                // The second bar just completed, so it is filled before the third bar gets its
                // carry-over.
                if (changeStage == 2)
                {
                    //表示大阶段发生滑块值更新
                    var deltaSecond_2 = (int)(whichModel.entireLevelHaveFavorabilitySecond - whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value) / jump;
                    for (int i = 0; i < jump; ++i) 
                    {
                        whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value += deltaSecond_2;
                        yield return new WaitForSeconds(0.01f);
                    }
                    whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value = whichModel.entireLevelHaveFavorabilitySecond;
                }
                var deltaThird_2 = (int)(whichModel.entireLevelHaveFavorabilityThird - whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3").GetComponent<Slider>().value) / jump;
                for (int i = 0; i < jump; ++i) 
                {
                    whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3").GetComponent<Slider>().value += deltaThird_2 ;
                    yield return new WaitForSeconds(0.01f);
                };
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3").GetComponent<Slider>().value = whichModel.entireLevelHaveFavorabilityThird;
                break;
            // Nothing is animated here, including the gift that completes the third bar.
            // SliderRander below sets the final values directly.
            case 3:
                Debug.Log("角色已经升到满级");
                break;
        }
     
        StopCoroutine(OnAllValueChange(changeStage, whichRoleObj, whichModel));
        // Sets exact slider values, recomputes the talent and saves. This is the end point of each
        // gift's bar animation.
        SliderRander(whichRoleObj, whichModel);
    }

    private void RanderUnlockTalent(GameObject whichRoleObj,FriendsModel whichModel )
    {
        // The handle shows only on the bar that is filling. Reached hearts get sprites 1 to 3 and
        // unreached ones get 0. A levelStage outside 0 to 3 leaves everything as it was.
        switch (whichModel.levelStage)
        {
            case 0:

                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Handle").gameObject.SetActive(true);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Handle").gameObject.SetActive(false);
               
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite = LevelHeart[0];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite = LevelHeart[0];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite = LevelHeart[0];

                // Resized because the heart sprites may differ in size.
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().SetNativeSize();
                
                break;
            case 1:

                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Handle").gameObject.SetActive(true);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Handle").gameObject.SetActive(false);
               
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite = LevelHeart[1];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite = LevelHeart[0];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite = LevelHeart[0];

                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().SetNativeSize();
               
                break;
            case 2:
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Handle").gameObject.SetActive(true);
               
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite = LevelHeart[1];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite = LevelHeart[2];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite = LevelHeart[0];

                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().SetNativeSize();
               
                break;
            // Every stage is complete, so no bar is filling and all handles are hidden.
            case 3:
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Handle").gameObject.SetActive(false);
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Handle").gameObject.SetActive(false);
               
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().sprite = LevelHeart[1];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().sprite = LevelHeart[2];
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().sprite = LevelHeart[3];

                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel1/Level5Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel2/Level15Heart").GetComponent<Image>().SetNativeSize();
                whichRoleObj.transform.Find("LevelHeart/Progress/ProgressLevel3/Level20Heart").GetComponent<Image>().SetNativeSize();
               
                break;
        }
    }
    
    
    //播放动画
    void PlayAnim(GameObject whichRoleAni,int whichAnim)
    {
        // whichRole selects where the SkeletonGraphic is found: on the root for id 0, and on the
        // child "bailuozhu2" for any other id.
        if (whichRole == 0)
        {
            // Values 1 to 5 map to "animation_4", "animation_1", "animation_2", "animation_3" and
            // "animation_5". Each is set looping on track 0, replacing what that track was
            // playing; any other value does nothing.
            switch (whichAnim)
            {
                case 1:
                    whichRoleAni.transform.gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_4",true);
  
                    break;
                case 2:
                    whichRoleAni.transform.gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_1",true);
  
                    break;
                case 3:
                    whichRoleAni.transform.gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_2",true);
  
                    break;
                case 4:
                    whichRoleAni.transform.gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_3",true);
  
                    break;
                case 5:
                    whichRoleAni.transform.gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_5",true);
  
                    break;
            }
        }
        else
        {
            // The mapping from value to animation is the same as for the first friend.
            switch (whichAnim)
            {
                case 1:
                    whichRoleAni.transform.Find("bailuozhu2").gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_4",true);

                    break;
                case 2:
                    whichRoleAni.transform.Find("bailuozhu2").gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_1",true);

                    break;
                case 3:
                    whichRoleAni.transform.Find("bailuozhu2").gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_2",true);

                    break;
                case 4:
                    whichRoleAni.transform.Find("bailuozhu2").gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_3",true);

                    break;
                case 5:
                    whichRoleAni.transform.Find("bailuozhu2").gameObject.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation_5",true);

                    break;
            }
        }
       
    }
    
   
}
