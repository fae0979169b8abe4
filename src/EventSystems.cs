/*
 * A static hub of four events. Each ...Func method raises its event and does nothing when no
 * handler is subscribed, so callers such as ADMgr need no check. Handlers run synchronously, in
 * the order they subscribed.
 */
using System;
using UnityEngine.Events;

/// <summary>
/// 全局事件
/// </summary>
public static class EventSystems
{
    /// <summary>
    /// 激励视频结果
    /// </summary>
    public static event UnityAction<bool> Stimulate;
    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public static event UnityAction<bool> IsPlayBgm;
    /// <summary>
    /// 广告出错（信息，是否挂机超时）
    /// </summary>
    public static event Action<string, bool> RewardError;
    /// <summary>
    /// 防沉迷登录成功
    /// </summary>
    public static event UnityAction AntiAddictionKit;

    public static void StimulateFunc(bool isOk)
    {
        Stimulate?.Invoke(isOk);
    }

    public static void IsPlayBgmFunc(bool isPlay)
    {
        IsPlayBgm?.Invoke(isPlay);
    }

    public static void RewardErrorFunc(string msg, bool isShow)
    {
        RewardError?.Invoke(msg, isShow);
    }

    public static void AntiAddictionKitFunc()
    {
        AntiAddictionKit?.Invoke();
    }
}
