/*
 * Runs the startup gate before loading: privacy consent, Android permission requests and, when
 * enabled, real-name and age checks. Start either sends the game straight to Loading or starts the
 * anti-addiction kit, whose success callback shows a consent tip or the consent panel. Most paths
 * end in TipsCtrl with isGo true, which calls GetAuthorize to request the permissions in list and
 * switch GameMgr to Loading. The real-name form posts an AES-encrypted JSON body, then stores the
 * age result in the PlayerPrefs key "isRealName": 1 adult, 2 minor, and 0 (the default) not yet
 * verified.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Plugins.AntiAddictionUIKit;
using UnityEngine.Networking;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine.Android;
using UnityEngine.Diagnostics;

public class AdvicePageUI : MonoBehaviour
{
    GameObject Other;
    GameObject RealName;
    GameObject noAdleTips;
    InputField _nameInput;
    string _realNameVal;
    InputField _idCardInput;
    string _idCardVal;
    Text _tips;

    public Sprite trueP;
    public Sprite falseP;
    /// <summary>
    /// Whether the privacy agreement is ticked; the submit button will not send the form while this
    /// is false.
    /// </summary>
    bool isGouxuan = false;

    private string tokenStr;
    private string token;

    /// <summary>
    /// Static, so the retry cap in get_web_config counts across every instance in the session.
    /// </summary>
    private static int get_web_config_count = 0;
    public static int current_version_code = 4;
    private int web_config_version;
    private int need_verify_real_name;


    private void Awake()
    {
        Init(); 
    }

    private void Init()
    {
        // All panels are looked up by path and wired here in Awake, so they must exist under these
        // paths when the component wakes.
        Other = transform.Find("_Other").gameObject;
        Other.transform.Find("bg/no").GetComponent<Button>().onClick.AddListener(OtherNo);
        Other.transform.Find("bg/yes").GetComponent<Button>().onClick.AddListener(OtherYes);
        RealName = transform.Find("RealName").gameObject;
        _nameInput = RealName.transform.Find("bg/InputFieldName").GetComponent<InputField>();
        _nameInput.onValueChanged.AddListener(RealNameLintener);
        _idCardInput = RealName.transform.Find("bg/InputFieldIdCard").GetComponent<InputField>();
        _idCardInput.onValueChanged.AddListener(IdCardLintener);
        // Without the tick it shows a tip with isGo false, so no permission request follows.
        RealName.transform.Find("bg/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (isGouxuan)
            {
                SubmitRealName();
            }
            else
            {
                StartCoroutine(TipsCtrl("请同意隐私协议后点击确认按钮", false));
            }
        });
        // Quit does not leave yet: it swaps the form for a confirmation panel whose Yes returns to
        // the form and whose No quits the app.
        RealName.transform.Find("bg/Quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            RealName.transform.Find("bg").gameObject.SetActive(false);
            RealName.transform.Find("NoRealnameTips").gameObject.SetActive(true);
        });
        RealName.transform.Find("NoRealnameTips/YesBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            RealName.transform.Find("bg").gameObject.SetActive(true);
            RealName.transform.Find("NoRealnameTips").gameObject.SetActive(false);
        });
        RealName.transform.Find("NoRealnameTips/NoBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.Quit();
        });

        RealName.transform.Find("bg/GouxuanTongyi/Gouxuan").GetComponent<Button>().onClick.AddListener(Gouxuan);
        // Opens the agreement panel; its yes and no buttons below set the tick explicitly, while
        // Gouxuan toggles it.
        RealName.transform.Find("bg/GouxuanTongyi/Yinsi").GetComponent<Button>().onClick.AddListener(() =>
        {
            RealName.transform.Find("bg/_Other").gameObject.SetActive(true);
        });
        RealName.transform.Find("bg/_Other/bg/no").GetComponent<Button>().onClick.AddListener(() =>
        {
            isGouxuan = false;
            RealName.transform.Find("bg/GouxuanTongyi/Gouxuan").GetComponent<Image>().sprite = falseP;
            RealName.transform.Find("bg/_Other").gameObject.SetActive(false);
        });
        RealName.transform.Find("bg/_Other/bg/yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            isGouxuan = true;
            RealName.transform.Find("bg/GouxuanTongyi/Gouxuan").GetComponent<Image>().sprite = trueP;
            RealName.transform.Find("bg/_Other").gameObject.SetActive(false);
        });

        noAdleTips = transform.Find("RealName/NoAdleTips").gameObject;
        // Shown after a successful check that found a minor; acknowledging it restores the form
        // and calls TipsCtrl with isGo true, so the flow still goes on to permissions and Loading.
        noAdleTips.transform.Find("YesBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            RealName.transform.Find("bg").gameObject.SetActive(true);
            noAdleTips.SetActive(false);
            StartCoroutine(TipsCtrl("验证成功", true));
        });
        _tips = transform.Find("Tips").GetComponent<Text>();
    }

    private void get_web_config()
    {
        // The check comes before the increment, so this method does its work at most 11 times
        // (counts 0 to 10) per session.
        if (get_web_config_count > 10)
        {
            return;
        }
        get_web_config_count++;

        UnityEngine.Debug.Log("find android device" + Application.platform.ToString());
        try
        {
            // Reads two integers through the Android Java bridge; on failure the error is logged
            // and both fields keep their previous values, which start at 0.
            var jc = new AndroidJavaClass("com.yishijie.utils.UpushApi");
            this.web_config_version = jc.CallStatic<int>("get_config_value", "web_config_version");
            this.need_verify_real_name = jc.CallStatic<int>("get_config_value", "need_verify_real_name");

        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("获取配置出错 : " + e.Message);
        }
        // A version of 0 means no config was read yet, so another attempt is scheduled 1.5 s later
        // by method name, which must match the method exactly.
        if (this.web_config_version == 0)
        {
            this.Invoke("get_web_config", 1.5f);

        }
        UnityEngine.Debug.Log("this.web_config_version : " + this.web_config_version);
        UnityEngine.Debug.Log("this.need_verify_real_name : " + this.need_verify_real_name);
        // Scheduled on every run, retries included, so each attempt queues its own call 2 s later.
        this.Invoke("GetRealNaelIfCan", 2f);
    }

    private void GetRealNaelIfCan()
    {
    }

    private bool skip_verify_real_name_if_can()
    {
        // Returns false only when the remote version is above current_version_code and
        // need_verify_real_name is 0; e.g. remote 5 with flag 0 gives false, remote 4 or flag 1
        // gives true.
        if (AdvicePageUI.current_version_code < this.web_config_version && this.need_verify_real_name == 0)
        {
            return false;
        }
        return true;
    }

    private void Start()
    {
        // With RealNameCtrl set the whole gate is skipped; otherwise the handler is subscribed
        // before Startup so the kit's success event reaches it.
        if (GameMgr.Instance.RealNameCtrl)
        {
            GameMgr.Instance._gameStates = Utility.GameStates.Loading;
        }
        else
        {
            EventSystems.AntiAddictionKit += AAkiSuccressful;
            TapAntiMgr.Instance.InitAnti();
            AntiAddictionUIKit.Startup(false, GameMgr.Instance.DeviceId, "");
        }
    }

    public void AAkiSuccressful()
    {
        // Both permissions already granted means consent was given earlier, so only a tip is shown
        // before the permission request and Loading; otherwise the consent panel asks first.
        if (Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE") && Permission.HasUserAuthorizedPermission("android.permission.READ_PHONE_STATE"))
        {
            StartCoroutine(TipsCtrl("您已经同意隐私协议", true));
        }
        else
        {
            Other.SetActive(true);
        }
    }

    void HttpFristBack()
    {
        // The remote file is read as "key: value" lines; splitting on colon, newline and space
        // with empties removed puts keys at even and values at odd indices.
        string[] separator = { ":", "\n", " " };
        HttpRequest.Instance.StartGet("https://cdn.example/game/yishijie/ysjDOUYIN_1.1.txt", null, "GET", (bool isOk, string res) =>
        {
            if (isOk)
            {
                string[] containsStrings = res.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    GameMgr.Instance.IsBanner = containsStrings[1];
                    GameMgr.Instance.IsRealName = containsStrings[3];
                    GameMgr.Instance.IsQQGroup = containsStrings[5];
                    // The URL's own colon was split too, so its halves at indices 7 and 8 are
                    // joined again with ":".
                    GameMgr.Instance.QQUrl = containsStrings[7] + ":" + containsStrings[8];
                }
                catch (System.Exception e)
                {
                    Debug.LogError("拆分错误:" + e);
                    GameMgr.Instance.IsRealName = "0";
                }
                if (GameMgr.Instance.IsRealName == "1")
                {
                    // GetInt returns 0 when the key is absent, so only players never verified see
                    // the form; a stored 1 or 2 skips it.
                    if (PlayerPrefs.GetInt("isRealName") == 0)
                    {
                        Debug.Log("realName");
                        RealName.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("您已经进行过实名验证");
                        StartCoroutine(TipsCtrl("您已经进行过实名验证", true));
                    }

                }
                else
                {
                    if (Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE") && Permission.HasUserAuthorizedPermission("android.permission.READ_PHONE_STATE"))
                    {
                        StartCoroutine(TipsCtrl("您已经同意隐私协议", true));
                    }
                    else
                    {
                        Other.SetActive(true);
                    }
                }
            }
            else
            {
                print("请求失败");
            }
        });
    }

    void TestPackage()
    {
        HttpRequest.Instance.StartGet("https://cdn.example/game/yishijie/ysjbaibao2.txt", null, "GET", (bool isOk, string res) =>
        {
            if (isOk)
            {
                // Any response other than exactly "1" quits the application; a failed request only
                // prints.
                if (res == "1")
                {
                    token = LocalDataMgr.Instance.LoadToken();
                    // GetToken runs asynchronously, and HttpFristBack is called without waiting
                    // for it.
                    if (token == "")
                    {
                        GetToken();
                    }
                    HttpFristBack();
                }
                else
                {
                    Debug.Log("关闭游戏");
                    Application.Quit();
                }
            }
            else
            {
                print("请求失败");
            }
        });
    }

    void OtherNo()
    {
        Application.Quit();
    }

    void OtherYes()
    {
        // Requests the permissions and moves to Loading before the panel is hidden.
        GetAuthorize();
        Other.SetActive(false);
    }

    void RealNameLintener(string value)
    {
        _realNameVal = value;
    }

    void IdCardLintener(string value)
    {
        _idCardVal = value;
    }
    /// <summary>
    /// Toggles the tick and swaps the checkbox sprite between trueP and falseP to match.
    /// </summary>
    void Gouxuan()
    {
        if (isGouxuan)
        {
            isGouxuan = false;
            RealName.transform.Find("bg/GouxuanTongyi/Gouxuan").GetComponent<Image>().sprite = falseP;
        }
        else
        {
            isGouxuan = true;
            RealName.transform.Find("bg/GouxuanTongyi/Gouxuan").GetComponent<Image>().sprite = trueP;
        }
    }

    /// <summary>
    /// Permissions asked for in one RequestUserPermissions call by GetAuthorize.
    /// </summary>
    string[] list = new string[] {
                "android.permission.ACCESS_FINE_LOCATION",      // 申请精确位置权限
                "android.permission.WRITE_EXTERNAL_STORAGE",//存储
                "android.permission.READ_PHONE_STATE",//手机状态
                "android.permission.READ_PRIVILEGED_PHONE_STATE",//手机状态
                "android.permission.WRITE_EXTERNAL_STORAGE"
            };

    /// <summary>
    /// These three callbacks only log the permission name with a status word and change no state.
    /// </summary>
    internal void PermissionCallbacks_PermissionDeniedAndDontAskAgain(string permissionName)
    {
        Debug.Log(permissionName + " 不再询问");

    }

    internal void PermissionCallbacks_PermissionGranted(string permissionName)
    {
        Debug.Log(permissionName + " 允许");
    }

    internal void PermissionCallbacks_PermissionDenied(string permissionName)
    {
        Debug.Log(permissionName + " 拒绝");
    }

    public void SubmitRealName()
    {

        // Null and empty are rejected for either field; whitespace-only input passes.
        if (_idCardVal == "" || _idCardVal == null || _realNameVal == null || _realNameVal == "")
        {
            StartCoroutine(TipsCtrl("姓名或身份证号不能为空", false));
        }
        else
        {
            string uri = "http://apps.example/gss";
            StartCoroutine(HttpPostFrom(uri));
        }
    }

    IEnumerator HttpPostFrom(string uri)
    {
        token = LocalDataMgr.Instance.LoadToken();
        WWWForm form = new WWWForm();

        //手动构造json数据
        string json_data_temp1 = "{\"uid\":5000,\"app_id\":\"YOUR_APP_ID\",\"channel\":\"douyin\",\"real_name\":\"" + _realNameVal + "\",";
        // The request JSON is assembled by string concatenation with fixed uid, channel and
        // version fields, and the two inputs inserted as typed.
        string json_data_temp2 = "\"id_card\":\"" + _idCardVal + "\",\"game_type\":2,\"game_version\":\"1.0.0\",\"device_data\":{}}";
        string json_data_str = json_data_temp1 + json_data_temp2;
        form.AddField("m", "rna");
        // The JSON is AES-encrypted with a fixed key and sent as form field json_data next to the
        // method field m; the reply is decrypted with the same key.
        form.AddField("json_data", AESEncrypt.Encrypt(json_data_str.Trim(), "YOUR_AES_KEY_16B"));
        using (UnityWebRequest webRequest = UnityWebRequest.Post(uri, form))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();
            // Used only to label error logs with the last segment of the URL path.
            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    string res = webRequest.downloadHandler.text;
                    Debug.Log(res);
                    res = AESEncrypt.Decrypt(res, "YOUR_AES_KEY_16B");
                    Debug.Log(res);
                    JObject json = JObject.Parse(res);
                    // Code 0 means the server accepted the name and id; age is then worked out
                    // locally from the id number, not read from the reply.
                    if (int.Parse(json["code"].ToString()) == 0)
                    {
                        IsRealNameFunc(_idCardVal);
                        // IsRealNameFunc has just written 1 for adults or 2 for minors; adults go
                        // straight to the tip and the permission request.
                        if (PlayerPrefs.GetInt("isRealName") == 1)
                        {
                            StartCoroutine(TipsCtrl("验证成功", true));
                        }
                        else
                        {
                            RealName.transform.Find("bg").gameObject.SetActive(false);
                            noAdleTips.SetActive(true);
                        }
                    }
                    else
                    {
                        // Any other code shows the server's msg with isGo false, leaving the form
                        // open for another try.
                        StartCoroutine(TipsCtrl(json["msg"].ToString(), false));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the birth date from fixed positions of the id: characters 6-9 year, 10-11 month, 12-13
    /// day, so the id needs at least 14 characters. E.g. a birth date of 2000-05-01 counts as adult
    /// from 2018-05-01 on.
    /// </summary>
    void IsRealNameFunc(string idCard)
    {
        string bstr = "";
        string year = idCard.Substring(6, 4); //年份
        string month = idCard.Substring(10, 2);//月份 
        string day = idCard.Substring(12, 2);//日期
        bstr = year + "- " + month + "- " + day;
        DateTime bday = Convert.ToDateTime(bstr);//以下5行是比较生日 
        // The 18th birthday itself counts as adult because the comparison is <=.
        if (bday.AddYears(18) <= DateTime.Now)
        {
            PlayerPrefs.SetInt("isRealName", 1);
        }
        else
        {
            PlayerPrefs.SetInt("isRealName", 2);
        }
    }

    /// <summary>
    /// Fades the tip in over 0.3 s, holds it 2 s, then fades it out; only with isGo true does it go
    /// on to GetAuthorize, so error tips leave the current panel in place.
    /// </summary>
    IEnumerator TipsCtrl(string res, bool isGo)
    {
        _tips.text = res;
        _tips.DOFade(1, 0.3f);
        yield return new WaitForSeconds(2);
        _tips.DOFade(0, 0.3f);
        if (isGo)
        {
            GetAuthorize();
        }
    }

    /// <summary>
    /// Results arrive later through the callbacks, but the state switches to Loading right away,
    /// whatever the player answers.
    /// </summary>
    void GetAuthorize()
    {
        PermissionCallbacks cb = new PermissionCallbacks();
        cb.PermissionDenied += PermissionCallbacks_PermissionDenied;
        cb.PermissionGranted += PermissionCallbacks_PermissionGranted;
        cb.PermissionDeniedAndDontAskAgain += PermissionCallbacks_PermissionDeniedAndDontAskAgain;
        Permission.RequestUserPermissions(list, cb);
        GameMgr.Instance._gameStates = Utility.GameStates.Loading;
    }

    /// <summary>
    /// Sends the access key and secret as query data; only a status of 200 saves data.access_token
    /// through LocalDataMgr, and other replies or failures are ignored.
    /// </summary>
    void GetToken()
    {
        string uri = "https://auth.example/s/api/getAccessToken?";

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("accessKey", "YOUR_ACCESS_KEY");
        data.Add("accessSecret", "YOUR_ACCESS_SECRET");
        HttpRequest.Instance.StartGet(uri, data, "GET", (bool isOk, string res) =>
        {
            if (isOk)
            {
                JObject json = JObject.Parse(res);
                if (int.Parse(json["status"].ToString()) == 200)  // 成功
                {
                    tokenStr = json["data"]["access_token"].ToString();
                    LocalDataMgr.Instance.SaveToken(tokenStr);
                }
            }

        });
    }

}
