// Stand-ins for the plug-ins: Coffee.UIEffects (a plain behaviour), an anti-addiction sign-in service, the adjust attribution SDK (nothing is called), a rewarded-video ad SDK and an analytics SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UIShiny : UnityEngine.EventSystems.UIBehaviour { }
}

namespace Plugins.AntiAddictionUIKit
{
    /// <summary>An anti-addiction sign-in service: start-up answers "login success" a moment later.</summary>
    public static class AntiAddictionUIKit
    {
        public const int LoginSuccess = 500;
        static Action<int, string> callback;
        public static void Init(Action<int, string> handler) => callback = handler;
        public static void Startup(bool useTapLogin, string userIdentifier, string accessToken) =>
            Engine.After(0.5f, () => callback?.Invoke(LoginSuccess, "login success"));
    }
}

namespace com.adjust.sdk
{
    /// <summary>An attribution SDK: the scripts import it and call nothing.</summary>
    public static class Adjust { }
}

namespace RewardVideoSdk
{
    /// <summary>A rewarded-video ad SDK: the video plays "a moment" and the reward is reported later, never inside Show.</summary>
    public static class RewardVideoAd
    {
        public static float PlaySeconds = 1f;
        public static bool Showing { get; internal set; }
        public static void Show(Action<bool> onReward, Action<int> onError)
        {
            if (Showing) { Engine.After(0, () => onError?.Invoke(1)); return; }
            Showing = true;
            Debug.Log("[ad] rewarded video playing");
            Engine.After(PlaySeconds, () => { Showing = false; onReward?.Invoke(true); });
        }
        public static void CloseViews() => Debug.Log("[ad] views closed");
    }
}

namespace AnalyticsSdk
{
    /// <summary>An analytics SDK: logs each event with its parameters.</summary>
    public static class AnalyticsAgent
    {
        public static void Event(string eventId, Dictionary<string, string> parameters = null)
        {
            string line = "[analytics] " + eventId + (parameters == null ? "" : " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)));
            Debug.Log(line);
        }
    }
}
