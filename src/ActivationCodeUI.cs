/*
 * Lets the player submit an activation code. The input field's end-edit event caches the typed
 * text, and the confirm button posts it with a timestamp, a signature and the device id. The
 * reply's "msg" is shown as a fading tip, and the panel hides only when "code" is 1.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ActivationCodeUI : MonoBehaviour
{
    Button sendActivaBtn;
    InputField inputActiva;
    /// <summary>
    /// Holds the last text committed by onEndEdit; it stays null if the field was never edited.
    /// </summary>
    string inputAct;
    JsonData judgeActivaJson;
    Text tips;

    private void Awake()
    {
        sendActivaBtn = transform.Find("SubBg/YesBtn").GetComponent<Button>();
        inputActiva = transform.Find("SubBg/InputActCode").GetComponent<InputField>();
        tips = transform.Find("Tips").GetComponent<Text>();
    }

    private void Start()
    {
        inputActiva.onEndEdit.AddListener(InputAct);
        sendActivaBtn.onClick.AddListener(SendActiva);
    }

    void SendActiva()
    {
        string time = Utility.GetTimeStamps();
        ActivationHttpRequesData data = new ActivationHttpRequesData();
        // The signature is built from the same timestamp that goes into data.time.
        data.sign = Utility.UserMd5Post(time, false);
        data.time = time;
        data.deviceId = GameMgr.Instance.DeviceId;
        data.activation = inputAct;
        HttpRequest.Instance.HttpPost(Utility.ACTIVATURL, data, "POST", (bool isOk, string res) =>
        {
            if (isOk)
            {
                judgeActivaJson = JsonMapper.ToObject(res);
                // Only a code of exactly 1 counts as success; any other value shows the message
                // and keeps the panel open.
                if (int.Parse(judgeActivaJson["code"].ToString()) != 1)
                {
                    StartCoroutine(TipsCtrl(judgeActivaJson["msg"].ToString(), false));
                }
                else
                {
                    StartCoroutine(TipsCtrl(judgeActivaJson["msg"].ToString(), true));
                }
            }
            else
            {
                StartCoroutine(TipsCtrl(judgeActivaJson["msg"].ToString(), false));
            }
        });
    }

    void InputAct(string activation)
    {
        inputAct = activation;
    }

    /// <summary>
    /// Fades the tip in over 0.3 s, holds it 2 s, then fades it out; on success the panel is
    /// deactivated once the fade-out starts.
    /// </summary>
    IEnumerator TipsCtrl(string res, bool isOk)
    {
        tips.text = res;
        tips.DOFade(1, 0.3f);
        yield return new WaitForSeconds(2);
        tips.DOFade(0, 0.3f);
        if (isOk)
        {
            gameObject.SetActive(false);
        }
    }
}
