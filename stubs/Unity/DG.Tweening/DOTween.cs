// Stand-in for the DOTween plug-in: tweens advance with the simulated frames and call OnComplete at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }

    public class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Action<float> apply;
        internal Func<Action<float>> start;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            var t = new Tweener { target = target, duration = duration, start = start };
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, duration, () => { float from = getter(); return k => setter(from + (endValue - from) * k); });

        internal static void Advance(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t)) continue;
                if (!(t.target is null) && t.target == null) { tweens.Remove(t); continue; }
                if (t.apply == null) t.apply = t.start();
                t.elapsed += dt;
                // Progress here is linear in time, while DOTween's default ease is OutQuad, so
                // values midway differ from the real plug-in even though start and end match.
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                // Only Yoyo is handled specially. Incremental replays like Restart here, whereas
                // DOTween moves the end value on by the full change each loop.
                bool back = t.loopType == LoopType.Yoyo && t.loopsDone % 2 == 1;
                t.apply(back ? 1 - k : k);
                if (k < 1) continue;
                t.loopsDone++;
                if (t.loops < 0 || t.loopsDone < t.loops) { t.elapsed = 0; continue; }
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            DOTween.Make(target, duration, () => { Vector3 from = get(); return k => set(from + (end - from) * k); });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vec(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vec(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => { Color c = target.color; float from = c.a; return k => { var n = target.color; n.a = from + (endValue - from) * k; target.color = n; }; });
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => { float from = target.fillAmount; return k => target.fillAmount = from + (endValue - from) * k; });
    }
}
