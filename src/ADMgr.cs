/*
 * Bridges rewarded-video ads and the rest of the game. showVideo clears isOk, mutes background
 * music through EventSystems and starts the ad. The result comes back through EventMessage's
 * events, which this component hears only while enabled. A result is stored in isOk, forwarded to
 * EventSystems.Stimulate, and music resumes. An error code is forwarded as a message with false as
 * the second argument, and music also resumes.
 */
using UnityEngine;
using RewardVideoSdk;

/// <summary>
/// 广告管理：激励视频的结果经 EventMessage 回到这里，再发给 EventSystems
/// </summary>
public class ADMgr : MonoBehaviour
{
    private static ADMgr Inst;
    public static ADMgr Instance { get { return Inst; } }

    [HideInInspector]
    public bool isOk = false;

    void Awake()
    {
        Inst = this;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable stops a disabled manager from receiving
        // results and keeps a re-enable from doubling the handlers.
        EventMessage.RewardVideo += RewardVideoCallback;
        EventMessage.RewardError += RewardErrorCallback;
    }

    void OnDisable()
    {
        EventMessage.RewardVideo -= RewardVideoCallback;
        EventMessage.RewardError -= RewardErrorCallback;
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public void showVideo()
    {
        // Cleared before each show, so an earlier success cannot count for the new ad.
        isOk = false;
        EventSystems.IsPlayBgmFunc(false);
        RewardVideoAd.Show(EventMessage.RewardVideoFunc, EventMessage.RewardErrorFunc);
    }

    public void cleanView()
    {
        RewardVideoAd.CloseViews();
    }

    public void removeBannerAd()
    {
        GameMgr.Instance.HibeNativeBanner();
    }

    private void RewardVideoCallback(bool ok)
    {
        isOk = ok;
        EventSystems.StimulateFunc(ok);
        EventSystems.IsPlayBgmFunc(true);
    }

    private void RewardErrorCallback(int code)
    {
        EventSystems.RewardErrorFunc("广告加载失败，错误码：" + code, false);
        EventSystems.IsPlayBgmFunc(true);
    }
}
