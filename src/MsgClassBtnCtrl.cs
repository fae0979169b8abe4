/*
 * Drives a message widget's like and dislike toggles. The Has panel's button swaps to the
 * ForAuthor panel, and changing either toggle posts a vote for message _id to the server. A reply
 * with code 1 writes the returned like and dislike counts into the labels; any other code shows
 * the server's msg for 1.5 seconds. _id and the device lists islike and isdislike are public
 * fields that this class only reads.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MsgClassBtnCtrl : MonoBehaviour
{
    [HideInInspector]
    public GameObject _author, _has;
    [HideInInspector]
    public Text _authorText, _disLikeNum, _likeNum;
    public Toggle[] Toggles;
    [HideInInspector]
    public int _id;
    [HideInInspector]
    public List<string> islike, isdislike;
    private int _liketype;

    void Awake()
    {
        // Children are found by fixed paths, so renaming them in the prefab breaks these lookups.
        _has = transform.Find("Has").gameObject;
        _author = transform.Find("ForAuthor").gameObject;
        _has.transform.Find("Button").GetComponent<Button>().onClick.AddListener(ClickDropDown);
        _authorText = _author.transform.Find("Text").GetComponent<Text>();
        _disLikeNum = _author.transform.Find("Ctrl/Cai/DisLike/Label").GetComponent<Text>();
        _likeNum = _author.transform.Find("Ctrl/Zan/Like/Label").GetComponent<Text>();
    }

    void Start()
    {
        foreach (var item in Toggles)
        {
            // The lambda captures each toggle, so the handler knows which one changed.
            item.onValueChanged.AddListener((bool ifselect) => { OnToggleValueChanged(item, ifselect); });
        }
    }

    float _cd;
    bool _cdFlag;

    // Update is called once per frame
    void Update()
    {
        ClickCd();
    }

    public void ClickDropDown()
    {
        _has.SetActive(false);
        _author.SetActive(true);
    }

    void OnToggleValueChanged(Toggle item, bool ifselect)
    {
        // The liketype sent depends only on the toggle's name: -1 for DisLike and 1 for Like,
        // whether it was turned on or off. A toggle with any other name keeps the previous value,
        // 0 at first, and still posts.
        if (item.name == "DisLike" & ifselect)//踩
        {
            Debug.Log("踩了");
            _liketype = -1;
        }
        else if (item.name == "DisLike" && !ifselect)//未踩
        {
            Debug.Log("不踩了");
            _liketype = -1;
        }
        else if (item.name == "Like" & ifselect)//赞
        {
            Debug.Log("赞了");
            _liketype = 1;
        }
        else if (item.name == "Like" && !ifselect)//取消赞
        {
            Debug.Log("不赞了");
            _liketype = 1;
        }

        HttpPost();
    }

    void ShowIsLikeOrDisLike()
    {
        // Turns on the matching toggle when this device's identifier appears in islike or
        // isdislike.
        if (islike.Count > 0)
        {
            if (islike.Contains(SystemInfo.deviceUniqueIdentifier))
            {
                _author.transform.Find("Ctrl/Zan/Like").GetComponent<Toggle>().isOn = true;
            }
        }
        if (isdislike.Count > 0)
        {
            if (isdislike.Contains(SystemInfo.deviceUniqueIdentifier))
            {
                _author.transform.Find("Ctrl/Cai/DisLike").GetComponent<Toggle>().isOn = true;
            }
        }
    }

    //发送请求，判断点赞和不点赞
    void HttpPost()
    {
        // The toggles are locked while the request is in flight, and stay locked after a
        // successful reply, so each device votes once per open widget; a failed vote unlocks them.
        foreach (var item in Toggles)
        {
            item.interactable = false;
        }
        HttpDataLike httpdata = new HttpDataLike();
        httpdata.id = _id;
        // Integer division keeps the digits above the lowest six, e.g. 2003005 gives 2.
        httpdata.wordtype = GameMgr.Instance.WORLDID / 1000000;
        httpdata.deviceId = SystemInfo.deviceUniqueIdentifier;
        httpdata.liketype = _liketype;
        // The request is signed by Utility.UserMd5Post over a timestamp, and a timestamp is sent
        // alongside it.
        httpdata.sign = Utility.UserMd5Post(Utility.GetTimeStamps(), false);
        httpdata.time = Utility.GetTimeStamps();
        HttpRequest.Instance.HttpPost(Utility.DIANZAN, httpdata, "POST", (bool isOk, string res) =>
        {
            foreach (var item in Toggles)
            {
                item.interactable = true;
            }
            if (isOk)
            {
                if (res != "")
                {
                    // A failed request or an empty reply changes nothing beyond the unlock above.
                    if (int.Parse(JsonMapper.ToObject(res)["code"].ToString()) == 1)
                    {

                        string like = JsonMapper.ToObject(res)["data"]["like"].ToString();
                        string dislike = JsonMapper.ToObject(res)["data"]["dislike"].ToString();

                        _likeNum.text = like;
                        _disLikeNum.text = dislike;

                        foreach (var item in Toggles)
                        {
                            item.interactable = false;
                        }
                    }
                    else
                    {
                        StartCoroutine(ShowMsg(JsonMapper.ToObject(res)["msg"].ToString()));
                    }
                }
            }
        });

    }

    void ClickCd()
    {
        // Adds each frame's elapsed time and sets _cdFlag once more than 3 seconds have built up.
        _cd += Time.deltaTime;
        if (_cd > 3f)
        {
            _cdFlag = true;
        }
    }

    IEnumerator ShowMsg(string str)
    {
        // Shows str in black at size 24, then removes it after 1.5 seconds.
        GameMgr.Instance.ShowQuitText(str, Color.black, 24, 150f);
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance.CloseQuitText();
    }
}
