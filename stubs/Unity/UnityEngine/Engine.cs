// Stand-in for the Unity runtime: lifecycle messages, coroutines, Invoke, Destroy, Instantiate and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Scheduled { public MonoBehaviour owner; public string method; public float due; }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Animator> animators = new List<Animator>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Scheduled> invokes = new List<Scheduled>();
        internal static List<(Action action, float due)> timers = new List<(Action, float)>();
        internal static List<(AsyncOperation op, Action<AsyncOperation> call)> completions = new List<(AsyncOperation, Action<AsyncOperation>)>();
        internal static Dictionary<Object, float> destroys = new Dictionary<Object, float>(ReferenceEqualityComparer.Instance);
        internal static int frame;
        internal static bool quitting, quit;
        public static TextWriter Out = Console.Out;
        public static string SceneName = "Main";
        public static int Errors;

        /// <summary>Empties the scene and the clock, as a new launch of the app.</summary>
        public static void Reset(string dataPath, string sceneName)
        {
            roots.Clear(); behaviours.Clear(); animators.Clear(); routines.Clear(); invokes.Clear(); timers.Clear(); completions.Clear(); destroys.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            frame = 0; Time.time = 0; quitting = quit = false; Errors = 0;
            Input.down.Clear();
            RewardVideoSdk.RewardVideoAd.Showing = false;
            SceneName = sceneName;
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
        }

        public static bool HasQuit => quit;

        internal static void After(float seconds, Action action) => timers.Add((action, Time.time + seconds));

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var c in g.transform.children.ToList()) Walk(c.gameObject); }
            Walk(root);
            return list;
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Animator a) animators.Add(a);
            return c;
        }

        /// <summary>Awake then OnEnable, at once when the object is active in the hierarchy.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enabledNow && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enabledNow = true; Send(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            routines.RemoveAll(r => r.owner == mb);
            if (mb.enabledNow) { mb.enabledNow = false; Send(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Activate(mb);
            else if (mb.enabledNow) { mb.enabledNow = false; Send(mb, "OnDisable"); }
        }

        internal static void ActivationChanged(List<GameObject> tree, List<bool> before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                bool now = g.activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Activate(mb); else Deactivate(mb);
                }
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                if (m != null) break;
            }
            return methods[(type, name, argc)] = m;
        }

        /// <summary>Calls a message by name; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        public static void SendToAll(string name, params object[] args)
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, name, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); }
                if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.resumeFrame = frame + 1;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.time + wr.waitTime;
                return;
            }
            co.done = true;
            routines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _:
                case WaitForSecondsRealtime _: return Time.time >= co.resumeAt - 1e-4f;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                case WaitForEndOfFrame _: return false;
                default: return frame >= co.resumeFrame;
            }
        }

        public static void Frame()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (Networking.UnityWebRequest.pending > 0 && clock.ElapsedMilliseconds < 15000) System.Threading.Thread.Sleep(1);
            frame++;
            Time.time += Time.deltaTime;
            foreach (var c in completions.Where(c => c.op.isDone).ToList())
            {
                completions.Remove(c);
                try { c.call(c.op); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            // Only Start and Update are sent each frame; Unity's FixedUpdate and LateUpdate never
            // run here.
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            animators.RemoveAll(a => a.destroyed);
            // Animators advance before coroutines resume, where Unity resumes yield-null
            // coroutines before its animation update.
            foreach (var a in animators.ToList())
                if (!a.destroyed && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
            foreach (var co in routines.ToList())
                if (routines.Contains(co) && !(co.wait is WaitForEndOfFrame) && Ready(co)) Step(co);
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.method);
            }
            foreach (var t in timers.Where(x => x.due <= Time.time + 1e-4f).ToList())
            {
                timers.Remove(t);
                try { t.action(); } catch (Exception e) { Debug.LogException(e); }
            }
            DG.Tweening.DOTween.Advance(Time.deltaTime);
            foreach (var co in routines.ToList())
                if (routines.Contains(co) && co.wait is WaitForEndOfFrame) Step(co);
            foreach (var d in destroys.Where(x => x.Value <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(d.Key);
                DestroyNow(d.Key);
            }
            Input.down.Clear();
            if (quitting && !quit)
            {
                SendToAll("OnApplicationQuit");
                // then the scene is torn down: OnDisable to each active script, OnDestroy to each
                foreach (var root in roots.ToList()) DestroyNow(root);
                quit = true;
            }
        }

        internal static void Quit() => quitting = true;

        internal static void Destroy(Object obj, float t)
        {
            float due = Time.time + t;
            if (!destroys.TryGetValue(obj, out float old) || due < old) destroys[obj] = due;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go);
                foreach (var g in tree) foreach (var c in g.components.ToList()) if (c is MonoBehaviour mb) Deactivate(mb);
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform); else roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Deactivate(mb);
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                routines.RemoveAll(r => r.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        /// <summary>New component instances with public and [SerializeField] fields copied, children cloned, references inside the original pointed at the clones; then the clones' lifecycle runs.</summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, parent, map, true);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (var g in Tree(clone))
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList()) Activate(c);
            if (original is GameObject) return (T)(Object)clone;
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, bool top)
        {
            var go = new GameObject(top ? src.name + "(Clone)" : src.name, null) { active = src.active };
            roots.Remove(go);
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); } else roots.Add(go);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).anchorMin = ((RectTransform)src.transform).anchorMin;
            ((RectTransform)go.transform).anchorMax = ((RectTransform)src.transform).anchorMax;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = Attach(go, c.GetType());
            }
            foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.FieldType == typeof(GameObject) && f.Name == "owner") continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other objects, such as instances of serializable classes, stay shared between the
            // original and the clone; Unity copies them by value.
            return value;
        }
    }
}
