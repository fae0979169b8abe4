/*
 * Awake publishes this component as the static Instance, so InitAnti must run after it. InitAnti
 * registers a callback that logs every code and calls EventSystems.AntiAddictionKitFunc only on
 * LoginSuccess.
 */
using UnityEngine;
using Plugins.AntiAddictionUIKit;

/// <summary>
/// 防沉迷
/// </summary>
public class TapAntiMgr : MonoBehaviour
{
    private static TapAntiMgr Inst;
    public static TapAntiMgr Instance { get { return Inst; } }

    void Awake()
    {
        Inst = this;
    }

    public void InitAnti()
    {
        AntiAddictionUIKit.Init((code, msg) =>
        {
            Debug.Log("防沉迷回调：" + code + " " + msg);
            if (code == AntiAddictionUIKit.LoginSuccess)
            {
                EventSystems.AntiAddictionKitFunc();
            }
        });
    }
}
