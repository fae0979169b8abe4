/*
 * Shows a pop-up that grants experience to the player: the base amount from the left button, or
 * three times it after a rewarded video from the right button. The window is found and hidden in
 * Awake, then shown with OpenModal. Its texts are filled in Start, so the caller sets _titleValue
 * and _contentValue before the first opening. Each grant adds to the saved unExperience and saves
 * it, then spawns prop copies that fly toward the number while JumpNumber counts it up and closes
 * the window. Ad results arrive through the EventSystems.Stimulate event and become flags that
 * Update acts on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModlUI : MonoBehaviour
{
    private float delayTime = 15f;
    
    /// <summary>
    /// 需要从动态修改的模态窗 按照区域划分贴图
    /// </summary>
    public List<Sprite> _citySprites;
    /// <summary>
    /// In each world list, index 0 skins the left button, 1 the right button and 2 the background,
    /// so each list used needs at least three sprites. _mulSprites is indexed per world instead: 0
    /// for world 3, 1 for world 1 and 2 for world 2.
    /// </summary>
    public List<Sprite> _fantasySprites;
    public List<Sprite> _xiuXianSprites;
    public List<Sprite> _mulSprites;

    /// <summary>
    /// 需要从外部导入的组件属性
    /// </summary>
    [HideInInspector]
    public string _titleValue, _contentValue;
    /// <summary>
    /// Final number shown by the counter and the amount last added to unExperience: the base value,
    /// or three times it after a watched video.
    /// </summary>
    private int _newValue;

    /// <summary>
    /// 组件属性
    /// </summary>
    private GameObject _bg, _titleComponent, _contentComponent, _mulImage, _leftBtn, _rightBtn;
    private Image _mul;

    /// <summary>
    /// 动画部分相关属性
    /// </summary>
    public GameObject prop;
    private Vector3 startPos, curvePos, endPos;
    /// <summary>
    /// True for a single grant, where props start at the left button and the multiplier image is
    /// not scaled. It stays false for the tripled reward, where props start at the right button.
    /// </summary>
    private bool oneOrThree;
    /// <summary>
    /// Set by CallBack and RightBtnListener and consumed by Update: isMain plays 15 props for the
    /// tripled reward, isStimulate plays 5.
    /// </summary>
    private bool isMain = false;
    private bool isStimulate;
    private GameObject propClone;
    private int result;

    private void Awake()
    {
        FindObj();
    }

    // Use this for initialization
    void Start()
    {
        // Start runs on the first frame the object is active, which is after OpenModal because
        // FindObj deactivates it. _contentValue must hold an integer, since later steps pass it to
        // int.Parse.
        _titleComponent.GetComponent<Text>().text = _titleValue;
        _contentComponent.GetComponent<Text>().text = string.Format("{0}点", _contentValue);
    }
    // Update is called once per frame
    void Update()
    {
        // The flags move the prop animation out of the event handlers into Update. Each flag is
        // cleared before playing, so one set causes one play.
        if (isMain)
        {
            isMain = false;
            PlayingAni(15);
        }
        if (isStimulate)
        {
            isStimulate = false;
            PlayingAni(5);
        }
    }

    private void OnEnable()
    {
        // Both handlers are removed in OnDisable (the Stimulate one in OnDestroy too), so each
        // opening adds them once and one ad result is handled once.
        EventSystems.Stimulate += CallBack;
        EventSystems.IsPlayBgm += IOSBgmCtrl;
    }

    private void OnDestroy()
    {
        EventSystems.Stimulate -= CallBack;
    }

    private void OnDisable()
    {
        // CloseModal deactivates the object, so closing the window also clears the ad view and
        // banner.
        ADMgr.Instance.cleanView();
        ADMgr.Instance.removeBannerAd();
        EventSystems.Stimulate -= CallBack;
        EventSystems.IsPlayBgm -= IOSBgmCtrl;
    }
    #region 给组件寻找
    private void FindObj()
    {
        _bg = transform.Find("Bg").gameObject;
        _titleComponent = transform.Find("Bg/Title").gameObject;
        _contentComponent = transform.Find("Bg/Content").gameObject;
        _leftBtn = transform.Find("Bg/LeftBtn").gameObject;
        _rightBtn = transform.Find("Bg/RightBtn").gameObject;
        _mulImage = transform.Find("Bg/Content/Image").gameObject;
        _mul = _mulImage.GetComponent<Image>();

        _leftBtn.GetComponent<Button>().onClick.AddListener(LeftBtnListener);
        _rightBtn.GetComponent<Button>().onClick.AddListener(RightBtnListener);
        // The window starts hidden with Bg at zero scale, so OpenModal can grow it from nothing.
        transform.gameObject.SetActive(false);
        _bg.transform.localScale = new Vector3(0, 0, 0);

        // Reskins the window for the current world before it is first shown.
        ChangeOfWorld(GameMgr.Instance.WorldIndex);
    }
    #endregion
    #region 打开与关闭模态窗
    public void OpenModal()
    {
        print("打开模态窗");
        transform.gameObject.SetActive(true);
        _bg.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
    }

    public void CloseModal()
    {
        // Shrinks Bg back to zero before deactivating, which leaves it ready for the next
        // OpenModal.
        _bg.transform.DOScale(new Vector3(0, 0, 0), 0.5f).OnComplete
            (() =>
            {
                transform.gameObject.SetActive(false);
            }
        );
    }

    public void DestroyModal(float time = 0)
    {
        // time is a delay in seconds; with the default 0 the object is destroyed at the end of the
        // current frame.
        Destroy(gameObject, time);
    }
    #endregion
    #region 右侧按钮回调函数
    private void RightBtnListener()
    {
        //播放广告
        ADMgr.Instance.showVideo();

        GameObject.Find("GameRoot/Audio/UpProperty").GetComponent<AudioSource>().Play();

        //按钮互动性全部关闭
        _leftBtn.GetComponent<Button>().interactable = false;
        _rightBtn.GetComponent<Button>().interactable = false;

        // This handler grants something only when ADMgr already reports a finished video at this
        // point. It then gives the base amount, sends props from the left button and clears isOk
        // so the result is not reused. Otherwise the outcome arrives through CallBack.
        if (ADMgr.Instance.isOk)
        {
            _newValue = int.Parse(_contentValue);

            GameMgr.Instance.playerSaveData.unExperience += _newValue;
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);

            oneOrThree = true;

            isStimulate = true;
            ADMgr.Instance.isOk = false;
        }
    }
    #endregion
    #region 自定义的IOS BGM播放
    /// <summary>
    /// isMust false stops the current world's music and true plays it. WHICHWORLD 1 picks
    /// XiuXianAudio, 0 picks MofaAudio, and any other value does nothing.
    /// </summary>
    public void IOSBgmCtrl(bool isMust)
    {
        Debug.Log(isMust);
        if (!isMust)
        {
            if (GameMgr.Instance.WHICHWORLD == 1)
            {
                GameMgr.Instance.gameObject.transform.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Stop();
            }
            else if (GameMgr.Instance.WHICHWORLD == 0)
            {
                GameMgr.Instance.gameObject.transform.Find("Audio/MofaAudio").GetComponent<AudioSource>().Stop();
            }
        }
        else
        {
            if (GameMgr.Instance.WHICHWORLD == 1)
            {
                GameMgr.Instance.gameObject.transform.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Play();
            }
            else if (GameMgr.Instance.WHICHWORLD == 0)
            {
                GameMgr.Instance.gameObject.transform.Find("Audio/MofaAudio").GetComponent<AudioSource>().Play();
            }
        }
    }


    #endregion
    #region 文本飘字
    IEnumerator ShowMsg(string str)
    {
        // Shows str in red at size 24, then removes it after 1.5 seconds.
        GameMgr.Instance.ShowQuitText(str, Color.red, 24, 600f);
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance.CloseQuitText();
    }
    #endregion
    #region 看视频成功的回调
    private void CallBack(bool isOk)
    {
        //拿到奖励之后的执行
        if (isOk)
        {
            // The analytics event goes through UnityMainThread.Execute. Its key is tapTest for a
            // test package, mofa in the new fantasy world scene, and xiuxian otherwise.
            UnityMainThread.Execute(() =>
            {
                //友盟SDK调用
                if (GameMgr.Instance.isTestPackage)
                {
                    Dictionary<string, string> obj = new Dictionary<string, string>();
                    obj.Add("tapTest", "lingyuan");
                    UmengMgr.Instance.RewardAD(obj);
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    Dictionary<string, string> obj = new Dictionary<string, string>();
                    obj.Add("mofa", "lingyuan");
                    UmengMgr.Instance.RewardAD(obj);
                }
                else
                {
                    Dictionary<string, string> obj = new Dictionary<string, string>();
                    obj.Add("xiuxian", "lingyuan");
                    UmengMgr.Instance.RewardAD(obj);
                }
            });

            // Example: _contentValue "20" gives _newValue 60, so 60 is saved and the counter
            // climbs from 20 to 60. Props come from the right button, because oneOrThree is not
            // set here.
            _newValue = int.Parse(_contentValue) * 3;
            GameMgr.Instance.playerSaveData.unExperience += _newValue;
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);

            isMain = true;
        }
        else
        {
            // Without a watched video the base amount is still granted, with 5 props from the left
            // button.
            _newValue = int.Parse(_contentValue);
            GameMgr.Instance.playerSaveData.unExperience += _newValue;
            LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
            oneOrThree = true;
            isStimulate = true;
            print("没拿到奖励");
        }
    }
    #endregion
    #region 左侧按钮回调函数
    private void LeftBtnListener()
    {
        GameObject.Find("GameRoot/Audio/UpProperty").GetComponent<AudioSource>().Play();

        _newValue = int.Parse(_contentValue);

        //按钮互动性全部关闭
        _leftBtn.GetComponent<Button>().interactable = false;
        _rightBtn.GetComponent<Button>().interactable = false;

        //判断是否领取三倍的标志位
        oneOrThree = true;

        //领取奖励并存储
        GameMgr.Instance.playerSaveData.unExperience += _newValue;
        LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);

        // The button handler already runs on the main thread, so it plays the animation directly
        // instead of setting a flag.
        PlayingAni(5);
    }
    #endregion
    #region 播放动画
    private void PlayingAni(int value)
    {
        //播放伸缩动画
        for (int i = 0; i < value; i++)
        {
            // Each clone is parented to this window and placed at startPos in local space, and its
            // PropBezierObj gets the start, curve and end points. propClone ends up holding only
            // the last clone.
            propClone = Instantiate(prop, transform);
            PosLoad();
            propClone.transform.localPosition = startPos;
            PropBezierObj p = propClone.GetComponent<PropBezierObj>();
            p.starPos = startPos;
            p.curvPos = curvePos;
            p.enPos = endPos;
        }
        //分数增加文本：原始，最终
        StartCoroutine(JumpNumber(int.Parse(_contentValue), _newValue, 6));
    }
    #endregion
    #region 获取开始位置和结束位置
    private void PosLoad()
    {
        // Props rise from the button that was pressed: the left one for a single grant, the right
        // one for the tripled grant.
        if (oneOrThree)
        {
            startPos = ChangePosition(transform.Find("Bg/LeftBtn").transform.position);
        }
        else
        {
            startPos = ChangePosition(transform.Find("Bg/RightBtn").transform.position);
        }
        // The window's own position maps to the local origin, so curvePos is (0,0,0).
        curvePos = ChangePosition(transform.position);
        endPos = ChangePosition(transform.Find("Bg/Content").transform.position);
    }
    private Vector3 ChangePosition(Vector3 worldPosition)
    {
        // Converts to this window's local space, matching the localPosition the clones are placed
        // with.
        return transform.InverseTransformPoint(worldPosition);
    }
    #endregion
    #region 计数器
    IEnumerator JumpNumber(int start, int end, int jump = 6)
    {
        yield return new WaitForSeconds(1f);
        if (!oneOrThree)
        {
            // The multiplier image is scaled to full size only for the tripled reward.
            _mulImage.GetComponent<Image>().transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        }
        //目标数字 - 起始数字 / 跳跃总帧数 = 每一帧需要增加的文字
        int delt = (end - start) / jump;

        // delt uses integer division. For 20 to 60 over 6 steps it is 6, so the text shows 26, 32
        // and so on up to 56, then is set to exactly 60. For a single grant start equals end, so
        // the text stays put.
        result = start;
        for (int i = 0; i < jump; i++)
        {
            //这一帧结果
            result += delt;
            //数字文本赋值
            _contentComponent.GetComponent<Text>().text = string.Format("{0}点", result);

            yield return new WaitForSeconds(0.1f);
        }

        //补上最后文字
        result = end;
        _contentComponent.GetComponent<Text>().text = string.Format("{0}点", result);

        //停止协程
        StopCoroutine(JumpNumber(start, end, jump));
        // About 2.6 seconds after the counter starts (1 + 6 × 0.1 + 1), the window begins closing.
        yield return new WaitForSeconds(1f);

        //关闭模态窗
        CloseModal();
    }
    #endregion
    #region 动态改变UI
    private void ChangeOfWorld(int index)
    {
        // World 0 and any unknown index keep the prefab's own look.
        switch (index)
        {
            case 0:
                break;
            case 1:
                // In world 1 the new fantasy scene also keeps the prefab look; otherwise the
                // fantasy sprites and colors are applied.
                if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    break;
                }
                else
                {
                    _leftBtn.GetComponent<Image>().sprite = _fantasySprites[0];
                    _rightBtn.GetComponent<Image>().sprite = _fantasySprites[1];
                    _bg.GetComponent<Image>().sprite = _fantasySprites[2];
                    _mulImage.GetComponent<Image>().sprite = _mulSprites[1];
                    Color colorCText;
                    // The content text color and the title outline color are parsed from HTML hex
                    // strings.
                    ColorUtility.TryParseHtmlString("#876435", out colorCText);
                    _contentComponent.GetComponent<Text>().color = colorCText;
                    Color colorOText;
                    ColorUtility.TryParseHtmlString("#403e3e", out colorOText);
                    _titleComponent.GetComponent<Outline>().effectColor = colorOText;
                    break;
                }
            case 2:
                _leftBtn.GetComponent<Image>().sprite = _xiuXianSprites[0];
                _rightBtn.GetComponent<Image>().sprite = _xiuXianSprites[1];
                _bg.GetComponent<Image>().sprite = _xiuXianSprites[2];
                _mulImage.GetComponent<Image>().sprite = _mulSprites[2];
                Color colorCText2;
                ColorUtility.TryParseHtmlString("#876435", out colorCText2);
                _contentComponent.GetComponent<Text>().color = colorCText2;
                // World 2 turns the title outline off instead of recoloring it.
                _titleComponent.GetComponent<Outline>().enabled = false;
                break;
            case 3:
                _leftBtn.GetComponent<Image>().sprite = _citySprites[0];
                _rightBtn.GetComponent<Image>().sprite = _citySprites[1];
                _bg.GetComponent<Image>().sprite = _citySprites[2];
                _mulImage.GetComponent<Image>().sprite = _mulSprites[0];
                Color colorCText3;
                ColorUtility.TryParseHtmlString("#ffffff", out colorCText3);
                _contentComponent.GetComponent<Text>().color = colorCText3;
                Color colorOText2;
                ColorUtility.TryParseHtmlString("#415f90", out colorOText2);
                _titleComponent.GetComponent<Outline>().effectColor = colorOText2;
                break;
            default:
                break;
        }
    }
    #endregion
}
