// Stand-in for the Unity scene files (Main, NewFantasyWorld, HK), which are not part of the sources: built in code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 场景：Unity 的场景文件不在源码里，这里按场景的样子搭出 GameRoot、各个页面、预制体和占位图片
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Transform of the inactive Prefabs holder. Prefab parents every template here, so templates
    /// stay inactive in the hierarchy and their Awake never runs.
    /// </summary>
    private static Transform _prefabs;

    /// <summary>
    /// 搭建场景 Main、NewFantasyWorld 或 HK；flags 按名字打开 GameMgr 的包开关（isTestPackage、RealNameCtrl、BaiBao）
    /// </summary>
    public static void Load(string sceneName, params string[] flags)
    {
        // The scene name is recorded before anything is built.
        Engine.SceneName = sceneName;
        // Only this flag changes the build. NewFantasyWorld picks the _F talent page, the fantasy
        // attribute paths and the fantasy row layout, and skips ChoseWorldBg. Main, HK and any
        // other name take the same branch.
        bool fantasy = sceneName == "NewFantasyWorld";
        GameObject prefabHolder = new GameObject("Prefabs");
        // The holder is made inactive before any template is parented to it.
        prefabHolder.SetActive(false);
        _prefabs = prefabHolder.transform;

        GameObject root = new GameObject("GameRoot");
        // The root stays inactive while components are added and wired, so no Awake or OnEnable
        // runs until the root is activated at the end, when every field below is assigned.
        root.SetActive(false);
        GameMgr mgr = root.AddComponent<GameMgr>();
        root.AddComponent<HttpRequest>();
        FriendsShipMgr friendsShipMgr = root.AddComponent<FriendsShipMgr>();
        root.AddComponent<LocalDataMgr>();
        root.AddComponent<LoadReadTalent>();
        root.AddComponent<UnityMainThread>();
        root.AddComponent<ADMgr>();
        root.AddComponent<UmengMgr>();
        root.AddComponent<TapAntiMgr>();
        // Each flag must be the exact, case-sensitive name of a public bool field on GameMgr, such
        // as isTestPackage. GetField returns null for any other name, and SetValue on that null
        // then throws.
        foreach (string flag in flags)
        {
            typeof(GameMgr).GetField(flag).SetValue(mgr, true);
        }
        // Gift0 to Gift13, in index order.
        friendsShipMgr.ItemListSprite = Sprites("Gift", 14).ToList();

        GameObject canvas = Child(root, "Canvas");
        canvas.AddComponent<AudioSource>();
        GameObject audio = Child(root, "Audio");
        // Each named child of Audio gets its own AudioSource, in addition to the one on Canvas.
        foreach (string name in new[] { "MainBtnAudio", "BackOrTanleAudio", "UpProperty", "UpLingYuanAudio", "MofaAudio", "XiuXianAudio" })
        {
            Child(audio, name).AddComponent<AudioSource>();
        }
        Child(root, "PopUp");

        #region - 页面 -
        GameObject advice = Child(canvas, "AdvicePage");
        AdvicePageUI advicePageUI = advice.AddComponent<AdvicePageUI>();
        advicePageUI.trueP = new Sprite("Gouxuan_true");
        advicePageUI.falseP = new Sprite("Gouxuan_false");
        // The same five nodes are stretched to full screen and then all hidden, so each one starts
        // closed until code opens it.
        FullScreen(advice, "_Other", "RealName", "RealName/bg/_Other", "RealName/NoRealnameTips", "RealName/NoAdleTips");
        Closed(advice, "_Other", "RealName/NoRealnameTips", "RealName/NoAdleTips", "RealName/bg/_Other", "RealName");

        GameObject loading = Child(canvas, "LoadingPage");
        loading.AddComponent<LoadingUI>();
        Child(loading, "Text").AddComponent<Text>().text = "加载中...";

        GameObject login = Child(canvas, "LoginPage");
        LoginUI loginUI = login.AddComponent<LoginUI>();
        loginUI.friendsBtn = Sprites("FriendsBtn", 2);
        // The activation code window is a template kept under the prefab holder, not a child of
        // the page.
        loginUI._ActivationCode = ActivationCodePrefab();
        // 菜单的按钮先于弹窗：打开的弹窗盖住它们
        foreach (string button in new[] { "Access", "Strengthen", "FriendShip", "TextBox", "12+", "CloseAudio", "OpenAudio", "Submission", "GiftBtn" })
        {
            Child(login, button);
        }
        // All seven of these are stretched. Closed hides five of them at once, and hides both
        // LoadSavedBg panels after their LoadSavedUI is added.
        FullScreen(login, "OtherTapYinsi", "OtherTapYonghu", "AgeAppropriateTips", "AgeTips", "GiftCodeMod", "LoadSavedBg", "LoadSavedBg_f");
        Closed(login, "OtherTapYinsi", "OtherTapYonghu", "AgeAppropriateTips", "AgeTips", "GiftCodeMod", "FriendShip/FriendsShipGoldText");
        GameObject giftCodeMod = Child(login, "GiftCodeMod");
        // The Close button hides GiftCodeMod directly through the captured local, with no script
        // on the window.
        Child(giftCodeMod, "Close").AddComponent<Button>().onClick.AddListener(() => giftCodeMod.SetActive(false));
        Child(login, "LoadSavedBg").AddComponent<LoadSavedUI>();
        Child(login, "LoadSavedBg_f").AddComponent<LoadSavedUI>();
        Closed(login, "LoadSavedBg", "LoadSavedBg_f");
        // ChoseWorldBg exists only outside NewFantasyWorld. Its ChoseWorldUI gets ChoseWorld0 to
        // ChoseWorld8, and the panel starts hidden.
        if (!fantasy)
        {
            GameObject choseWorld = Child(login, "ChoseWorldBg");
            FullScreen(choseWorld, "");
            choseWorld.AddComponent<ChoseWorldUI>().choseWorldSprite = Sprites("ChoseWorld", 9);
            choseWorld.SetActive(false);
        }

        GameObject talent = Child(canvas, fantasy ? "TalentPage_F" : "TalentPage");
        TalentUI talentUI = talent.AddComponent<TalentUI>();
        // This is a single row template object, and the attribute page below is given the very
        // same object.
        talentUI.BtnClass = TalentRowPrefab(fantasy);
        // Num0 to Num9, so index i holds the sprite named Num plus i.
        talentUI._numImage = Sprites("Num", 10);

        GameObject attribute = Child(canvas, "AttributePage");
        AttributeUI attributeUI = attribute.AddComponent<AttributeUI>();
        attributeUI.BtnClass = talentUI.BtnClass;
        attributeUI._cutToUi = CutToPrefab();
        foreach (string att in new[] { "power", "wit", "magic", "fam" })
        {
            // For power, fantasy gives Attribute/Content/power/right/Btn_min and Btn_add.
            // Otherwise the paths are
            // Attribute/AttributeBg/Attribute/Icon_power/Im_right/Btn_min/MinBtn and
            // Btn_add/AddBtn.
            string path = fantasy ? "Attribute/Content/" + att + "/right/" : "Attribute/AttributeBg/Attribute/Icon_" + att + "/Im_right/";
            Child(attribute, path + (fantasy ? "Btn_min" : "Btn_min/MinBtn")).AddComponent<ButtonLongPress>();
            Child(attribute, path + (fantasy ? "Btn_add" : "Btn_add/AddBtn")).AddComponent<ButtonLongPress>();
        }

        GameObject playing = Child(canvas, "PlayingPage");
        playing.AddComponent<PlayingPageUI>().playingPrefab = PlayingPrefab();

        GameObject experience = Child(canvas, "ExperiencePage");
        FullScreen(experience, "");
        // The upgrade button gets ButtonLongPress, like the eight attribute minus and plus
        // buttons.
        Child(experience, "UnderButton/UpgradeExpBtn").AddComponent<ButtonLongPress>();
        AttAniPool attAniPool = experience.AddComponent<AttAniPool>();
        // Both pool templates carry ExperienceBezierObj, which deactivates itself on arrival.
        attAniPool.attPrefab = Prefab("Att", typeof(ExperienceBezierObj));
        attAniPool.attPrefab_F = Prefab("Att_F", typeof(ExperienceBezierObj));
        ExperienceUI experienceUI = experience.AddComponent<ExperienceUI>();
        experienceUI.absorb = Prefab("Absorb");
        experienceUI.haveTuImResBtn = new Sprite("ResetBtn_have");
        experienceUI.noTuImResBtn = new Sprite("ResetBtn_no");
        // Index 0 is AwardW and index 1 is AwardG; AwardPrefab builds both the same way.
        experienceUI.awardBtnObj = new[] { AwardPrefab("AwardW"), AwardPrefab("AwardG") };
        experienceUI.itemEffect = Prefab("ItemEffect");

        GameObject friendsShip = Child(canvas, "FriendsShipPage");
        FriendsShipUIExcept friendsShipUI = friendsShip.AddComponent<FriendsShipUIExcept>();
        // LevelHeart0 to LevelHeart6. Each two-sprite array below holds indexes 0 and 1.
        friendsShipUI.LevelHeart = Sprites("LevelHeart", 7);
        friendsShipUI.BaiSSRIcon = Sprites("BaiSSRIcon", 2);
        friendsShipUI.SROrSSR = Sprites("SROrSSR", 2);
        // LoginUI reaches this page through its friendShip field.
        loginUI.friendShip = friendsShip;
        // One ItemSeed template feeds both the SR and the SSR gift lists.
        GameObject itemSeed = Prefab("ItemSeed", typeof(ItemCtrl));
        Child(friendsShip, "RoleContent/BaiLuozhu_SR/TalkGift/GiftScroll/Viewport/Content").AddComponent<ItemListCtrl>()._itemSeed = itemSeed;
        Child(friendsShip, "RoleContent/BaiLuozhu_SSR/TalkGift/GiftScroll/Viewport/Content").AddComponent<ItemListCtrlSSR>()._itemSeed = itemSeed;
        foreach (string role in new[] { "BaiLuozhu_SR", "BaiLuozhu_SSR" })
        {
            // For each role, the gift scroll, the local talent tip and the talk text start hidden.
            Closed(friendsShip, "RoleContent/" + role + "/TalkGift/GiftScroll", "RoleContent/" + role + "/TalentTips/LocalTalent", "RoleContent/" + role + "/TalkContent/ContentText");
        }
        Child(friendsShip, "RoleIm/BaiLuoZhu").AddComponent<SkeletonGraphic>();
        Child(friendsShip, "RoleIm/BaiLuozhu_SSR/bailuozhu2").AddComponent<SkeletonGraphic>();
        // The empty path stretches the page root itself. The whole page then starts hidden.
        FullScreen(friendsShip, "", "GiftNoNumberWindow");
        Closed(friendsShip, "GiftNoNumberWindow");
        friendsShip.SetActive(false);
        #endregion

        GameObject errorObj = Child(canvas, "ErrorUI");
        errorObj.AddComponent<ErrorUI>();
        FullScreen(errorObj, "");
        errorObj.SetActive(false);
        // GameMgr holds the error page directly in a field.
        mgr._errorObj = errorObj;
        Child(canvas, "QuitText").AddComponent<Text>();
        mgr.TalentTips = Child(canvas, "TalentTips");
        // The color is white with zero alpha, so the image starts fully transparent.
        mgr.TalentTips.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        mgr.HuManWin = Child(canvas, "HuManWin");
        mgr.HuManLose = Child(canvas, "HuManLose");
        mgr.adLoading = Child(canvas, "adLoading");
        Closed(canvas, "HuManWin", "HuManLose", "adLoading");

        // The array order fixes the indexes: 0 advice, 1 loading, 2 login, 3 talent, 4 attribute,
        // 5 playing, 6 experience. LoadSavedUI relies on index 4 being the attribute page.
        mgr.GamePage = new[] { advice, loading, login, talent, attribute, playing, experience };
        // The loop starts at 1, so only the advice page stays active when the root wakes. The
        // loading page, whose OnEnable starts the data load, waits until something opens it.
        for (int i = 1; i < mgr.GamePage.Length; i++)
        {
            mgr.GamePage[i].SetActive(false);
        }
        mgr.TalentIcon = Sprites("TalentIcon", 5);
        mgr.Stopwatch = Prefab("Stopwatch");
        // The two modal templates are built alike, each with sprite sets named after it.
        mgr.Modal = ModalPrefab("Modal");
        mgr.Modal_F = ModalPrefab("Modal_F");
        mgr.HeadAnim = Prefab("HeadAnim", typeof(BaiLuoZhuAnim));
        // 头像动画的剪辑在结尾（1 秒）调用动画事件 OpenBai
        AnimationClip headClip = new AnimationClip();
        headClip.AddEvent(new AnimationEvent { time = 1.0f, functionName = "OpenBai" });
        // The controller holds the single clip, so the clip's event goes to components on
        // HeadAnim, which carries BaiLuoZhuAnim.
        mgr.HeadAnim.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { headClip } };
        mgr.HeadAnim.GetComponent<BaiLuoZhuAnim>().baiLuozhu = Prefab("BaiLuozhu");
        // The BaiLuozhu template starts hidden.
        mgr.HeadAnim.GetComponent<BaiLuoZhuAnim>().baiLuozhu.SetActive(false);

        // Activating the root last runs Awake and OnEnable on its components and on its active
        // children, with all references already in place.
        root.SetActive(true);
    }

    #region - 工具 -
    private static GameObject Child(GameObject parent, string path)
    {
        // The path is slash-separated and relative to parent, for example RealName/bg/_Other.
        return parent.transform.Find(path).gameObject;
    }

    /// <summary>
    /// 全屏的弹窗：挡住下面的点击
    /// </summary>
    private static void FullScreen(GameObject parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            // An empty path means the parent itself.
            GameObject cover = path == "" ? parent : Child(parent, path);
            cover.GetComponent<Image>();
            RectTransform rect = (RectTransform)cover.transform;
            // Anchors from 0,0 to 1,1 make the rect follow the parent's full size.
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);
        }
    }

    private static void Closed(GameObject parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            Child(parent, path).SetActive(false);
        }
    }

    private static Sprite[] Sprites(string name, int count)
    {
        // Each name is the base name plus the index, so Sprites("Num", 10) gives Num0 to Num9.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    }

    private static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = new GameObject(name);
        // Parenting under the inactive holder keeps every template asleep.
        prefab.transform.SetParent(_prefabs);
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }
    #endregion

    #region - 预制体 -
    private static GameObject ActivationCodePrefab()
    {
        GameObject prefab = Prefab("ActivationCode", typeof(ActivationCodeUI));
        FullScreen(prefab, "");
        Child(prefab, "SubBg/InputActCode").AddComponent<InputField>();
        return prefab;
    }

    private static GameObject TalentRowPrefab(bool fantasy)
    {
        GameObject prefab = Prefab("TalentBtn");
        if (fantasy)
        {
            // The fill starts at zero. The fantasy row has no Box wrapper and no IsLocked node.
            Child(prefab, "Button").AddComponent<Image>().fillAmount = 0;
        }
        else
        {
            Child(prefab, "Box/Button").AddComponent<Image>().fillAmount = 0;
            // Non-fantasy rows start with IsLocked hidden.
            Closed(prefab, "Box/IsLocked");
        }
        return prefab;
    }

    private static GameObject CutToPrefab()
    {
        GameObject prefab = Prefab("CutTo", typeof(CutToUI));
        // Index 0 is City, 1 is Fantasy and 2 is XiuXian.
        prefab.GetComponent<CutToUI>().CutToObj = new[] { Prefab("CutTo_City", typeof(Animator)), Prefab("CutTo_Fantasy", typeof(Animator)), Prefab("CutTo_XiuXian", typeof(Animator)) };
        return prefab;
    }

    private static GameObject ModalPrefab(string name)
    {
        GameObject prefab = Prefab(name, typeof(ModlUI));
        FullScreen(prefab, "");
        ModlUI modlUI = prefab.GetComponent<ModlUI>();
        // Each set has three sprites prefixed by the modal's name, for example Modal_F_City0 to
        // Modal_F_City2.
        modlUI._citySprites = Sprites(name + "_City", 3).ToList();
        modlUI._fantasySprites = Sprites(name + "_Fantasy", 3).ToList();
        modlUI._xiuXianSprites = Sprites(name + "_XiuXian", 3).ToList();
        modlUI._mulSprites = Sprites(name + "_Mul", 3).ToList();
        // Each modal gets its own Prop template carrying PropBezierObj.
        modlUI.prop = Prefab("Prop", typeof(PropBezierObj));
        return prefab;
    }

    private static GameObject MsgClassPrefab(string name)
    {
        GameObject prefab = Prefab(name, typeof(MsgClassBtnCtrl));
        Toggle like = Child(prefab, "ForAuthor/Ctrl/Zan/Like").AddComponent<Toggle>();
        Toggle disLike = Child(prefab, "ForAuthor/Ctrl/Cai/DisLike").AddComponent<Toggle>();
        // Index 0 is the like toggle and index 1 is the dislike toggle. The ForAuthor block then
        // starts hidden.
        prefab.GetComponent<MsgClassBtnCtrl>().Toggles = new[] { like, disLike };
        Closed(prefab, "ForAuthor");
        return prefab;
    }

    private static GameObject PlayingPrefab()
    {
        GameObject prefab = Prefab("PlayingUI");
        // The end view and its Btn_1 start hidden.
        Closed(prefab, "Content/EndView", "Content/EndView/Btn_1");
        PlayingUI playingUI = prefab.AddComponent<PlayingUI>();
        playingUI._msgClass = MsgClassPrefab("MsgClass");
        playingUI._msgClass_btn = MsgClassPrefab("MsgClass_btn");
        playingUI._overGame = Prefab("OverGame", typeof(OverGameSc));
        playingUI._overGame_F = Prefab("OverGame_F", typeof(OverGameSc));
        FullScreen(playingUI._overGame, "");
        FullScreen(playingUI._overGame_F, "");
        // OverBg0 to OverBg2 and OverReturn0 to OverReturn2.
        playingUI._overBg = Sprites("OverBg", 3);
        playingUI._overReturn = Sprites("OverReturn", 3);
        return prefab;
    }

    private static GameObject AwardPrefab(string name)
    {
        // Award templates carry a Button together with AwardExpBezierObj, set flyTime to 4 and get
        // a Text child.
        GameObject prefab = Prefab(name, typeof(Button), typeof(AwardExpBezierObj));
        prefab.GetComponent<AwardExpBezierObj>().flyTime = 4f;
        Child(prefab, "Text").AddComponent<Text>();
        return prefab;
    }
    #endregion
}
