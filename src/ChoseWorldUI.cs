/*
 * Runs the world selection panel. A stored count of free entries and a play count decide which
 * world buttons are enabled and which sprites they show, and a rewarded ad adds more entries.
 * Choosing a world sets GameMgr's world id, path, play data and resource getter, fills
 * TalentList.talentList, moves the game state to Talent and hides the panel. Awake finds the
 * controls, each OnEnable redraws them, saves the data and subscribes to the ad callback, and
 * OnDisable unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ChoseWorldUI : MonoBehaviour, IPointerClickHandler
{
    private Button choseXiuxian;

    private Button choseMagic;

    private Button choseRandom;

    private Button watchAdv;

    private Text randerChoseNumText;

    /// <summary>
    /// Sprites are picked by index: 0 to 6 for the magic button's states, and 7 and 8 for the
    /// xiuxian button when enabled and when disabled.
    /// </summary>
    public Sprite[] choseWorldSprite;
    private void Awake()
    {
        // Runs in Awake so the references exist before OnEnable calls RanderObj.
        InitObj();
    }

    private void OnEnable()
    {
        RanderObj();
        LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
        // The handler is removed in OnDisable, so an ad result that arrives while the panel is
        // hidden is not applied here.
        EventSystems.Stimulate += AdCallbackFunc;
        GameMgr.Instance.ByChipingLerp();
    }

    void Start()
    {
        OnClickBtn();
    }

    private void OnDisable()
    {
        EventSystems.Stimulate -= AdCallbackFunc;
    }

    //初始化Obj
    void InitObj()
    {
        choseXiuxian = transform.Find("ChoseWorld/Chose/Chose_Xiuxian").GetComponent<Button>();

        choseMagic = transform.Find("ChoseWorld/Chose/Chose_Mohuan").GetComponent<Button>();

        choseRandom = transform.Find("ChoseWorld/Chose/Chose_Random").GetComponent<Button>();

        watchAdv = transform.Find("ChoseWorld/WatchAdvBtn").GetComponent<Button>();

        randerChoseNumText = transform.Find("ChoseWorld/Chose/ChoseWorldNum").GetComponent<Text>();
    }

    //渲染Obj
    private void RanderObj()
    {
        // Play counts 0 to 4 map to sprites 5 down to 1 with the magic button disabled; for
        // example, PlayingNum 2 shows sprite 3. Only at 5 can the button be enabled, and only
        // while free entries remain. Any other value leaves the button as it was.
        switch (GameMgr.Instance.choseWorldData.PlayingNum)
        {
            case 0:
                choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[5];
                choseMagic.interactable = false;
                break;
            case 1:
                choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[4];
                choseMagic.interactable = false;
                break;
            case 2:
                choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[3];
                choseMagic.interactable = false;
                break;
            case 3:
                choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[2];
                choseMagic.interactable = false;
                break;
            case 4:
                choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[1];
                choseMagic.interactable = false;
                break;
            case 5:
                if (GameMgr.Instance.choseWorldData.choseWorldNum > 0)
                {
                    choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[0];
                    choseMagic.interactable = true;
                }
                else
                {
                    choseMagic.transform.GetComponent<Image>().sprite = choseWorldSprite[6];
                    choseMagic.interactable = false;
                }
                break;
        }

        // Free entries decide both whether the xiuxian button is enabled and whether the ad button
        // is shown.
        if (GameMgr.Instance.choseWorldData.choseWorldNum > 0)
        {
            watchAdv.gameObject.SetActive(false);
            choseXiuxian.transform.GetComponent<Image>().sprite = choseWorldSprite[7];
            choseXiuxian.interactable = true;
        }
        else
        {
            watchAdv.gameObject.SetActive(true);
            choseXiuxian.transform.GetComponent<Image>().sprite = choseWorldSprite[8];
            choseXiuxian.interactable = false;
        }

        randerChoseNumText.text = "剩余自由进入次数：" + GameMgr.Instance.choseWorldData.choseWorldNum.ToString();
    }

    //按钮添加点击事件
    private void OnClickBtn()
    {
        // Spends one free entry and saves the new count before hiding the panel.
        choseXiuxian.onClick.AddListener(() => {
            if (GameMgr.Instance.choseWorldData.choseWorldNum > 0){
                Debug.Log("选择修仙世界");
                ChoseWorld(1);
                GameMgr.Instance.choseWorldData.choseWorldNum--;
                randerChoseNumText.text = "剩余自由进入次数：" + GameMgr.Instance.choseWorldData.choseWorldNum.ToString();
                LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                GameMgr.Instance._gameStates = Utility.GameStates.Talent;
                gameObject.SetActive(false);
            }
        });

        choseMagic.onClick.AddListener(() => {
            if (GameMgr.Instance.choseWorldData.choseWorldNum > 0){
                Debug.Log("选择魔法世界");
                ChoseWorld(0);
                GameMgr.Instance.choseWorldData.choseWorldNum--;
                randerChoseNumText.text = "剩余自由进入次数：" + GameMgr.Instance.choseWorldData.choseWorldNum.ToString();
                LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                GameMgr.Instance._gameStates = Utility.GameStates.Talent;
                gameObject.SetActive(false);
            }
            
        });

        choseRandom.onClick.AddListener(() => {
            Debug.Log("选择随机世界");
            // Random costs no entry. Below 5 plays it always picks world 1; after that, integer
            // Random.Range(0, 2) picks 0 or 1.
            if (GameMgr.Instance.choseWorldData.PlayingNum < 5) ChoseWorld(1);
            else ChoseWorld(UnityEngine.Random.Range(0, 2));
            GameMgr.Instance._gameStates = Utility.GameStates.Talent;
            gameObject.SetActive(false);
        });

        watchAdv.onClick.AddListener(() => {
            // The ad is offered only once the free entries reach 0.
            if (GameMgr.Instance.choseWorldData.choseWorldNum == 0) {
                ADMgr.Instance.showVideo();
            }
        });
    }

    //激励广告回调
    private void AdCallbackFunc(bool isOk)
    {
        Debug.Log("选择世界奖励回调：" + isOk);
        
        if (isOk)
        {
            // The reward is queued with UnityMainThread.Execute, so the save and the UI updates
            // run on Unity's main thread.
            UnityMainThread.Execute(() => {
                
                // The current grant is added first, then the next grant grows by 5. For example,
                // with advGiveNum 5 this ad gives 5 entries and the next ad gives 10. Growth stops
                // once advGiveNum reaches 9999 or more.
                GameMgr.Instance.choseWorldData.choseWorldNum += GameMgr.Instance.choseWorldData.advGiveNum;
                if (GameMgr.Instance.choseWorldData.advGiveNum < 9999) {
                    GameMgr.Instance.choseWorldData.advGiveNum += 5;
                }
                LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                RanderObj();

                //激励广告统计
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The test package key takes priority over the scene key.
                if (GameMgr.Instance.isTestPackage)
                {
                    param["tapTest"] = "shijie";
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    param["mofa"] = "shijie";
                }
                else
                {
                    param["xiuxian"] = "shijie";
                }
                UmengMgr.Instance.RewardAD(param);

                watchAdv.gameObject.SetActive(false);
            });
        } else
        {
            Debug.Log("没有获得奖励-false");
        }
    }

    //选择世界获取数据
    private void ChoseWorld(int index)
    {
        // Index 0 is the magic world and 1 is the xiuxian world; the same index selects the id and
        // path from GameMgr's arrays.
        GameMgr.Instance.WHICHWORLD = index;
        if(index == 0)
        {
            GameMgr.Instance.GetRes = GameMgr.Instance.GetMagicRes;
        }
        else
        {
            GameMgr.Instance.GetRes = GameMgr.Instance.GetXiuXianRes;
        }
        GameMgr.Instance.WORLDID = GameMgr.Instance.worldId[index];
        GameMgr.Instance.WORLDPATH = GameMgr.Instance.worldPath[index];
        // talentList is emptied first, so the refill below never mixes the two worlds' talents.
        TalentList.talentList.Clear();
        if (index == 0)
        {
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.MagicWorldData;
            //天赋运输队列
            if (GameMgr.Instance.CurMagTalentsList.Count > 0)
            {
                // A non-empty cached list for this world is copied as-is; otherwise GetRes, set
                // above, is passed to ScreenLoaclTalent.ReturnList.
                for (int i = 0; i < GameMgr.Instance.CurMagTalentsList.Count; i++)
                {
                    TalentList.talentList.Add(GameMgr.Instance.CurMagTalentsList[i]);
                }
            }
            else
            {
                ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
            }
        }
        else
        {
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.XiuxianWorldDara;
            if (GameMgr.Instance.CurXiuTalentsList.Count > 0)
            {
                for (int i = 0; i < GameMgr.Instance.CurXiuTalentsList.Count; i++)
                {
                    TalentList.talentList.Add(GameMgr.Instance.CurXiuTalentsList[i]);
                }
            }
            else
            {
                // Same fallback as the magic branch, using the xiuxian resource getter.
                ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
            }
        }
    }

    /// <summary>
    /// A click that reaches the panel itself, rather than one of its buttons, hides it without
    /// choosing a world or spending an entry.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        transform.gameObject.SetActive(false);
    }
}
