/*
 * Every public method passes a fixed event name and its parameters to Send. Send first stores the
 * event as GameMgr.Instance.umengUpdata, then reports it through AnalyticsAgent. Awake sets the
 * static Instance, and GameMgr.Instance must exist before any send.
 */
using System.Collections.Generic;
using UnityEngine;
using AnalyticsSdk;

/// <summary>
/// 统计上报
/// </summary>
public class UmengMgr : MonoBehaviour
{
    private static UmengMgr Inst;
    public static UmengMgr Instance { get { return Inst; } }

    void Awake()
    {
        Inst = this;
    }

    public void ProfileSignIn()
    {
        Send("ProfileSignIn", new Dictionary<string, string>() { { "deviceId", SystemInfo.deviceUniqueIdentifier } });
    }

    public void ProfileSignOff()
    {
        Send("ProfileSignOff", null);
    }

    public void RewardAD(Dictionary<string, string> param)
    {
        Send("RewardAD", param);
    }

    public void StartGame(Dictionary<string, string> param)
    {
        Send("StartGame", param);
    }

    public void PlayerDeadType(Dictionary<string, string> param)
    {
        Send("PlayerDeadType", param);
    }

    private void Send(string eventId, Dictionary<string, string> param)
    {
        // Only the latest event is kept, because each Send replaces the previous record.
        GameMgr.Instance.umengUpdata = new UmengUpdata() { eventId = eventId, parameters = param };
        AnalyticsAgent.Event(eventId, param);
    }
}
