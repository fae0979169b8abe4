// Stand-in for the phone and Unity's player loop (the host's part): frames, taps, holds, typing, keys, focus, and a console that reads these as commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Player
    {
        public static void Frame() => Engine.Frame();

        public static void Wait(float seconds)
        {
            // One simulated second is a fixed 30 frames, rounded up, so 0.5 s gives 15 frames; the
            // 1e-3 stops float rounding just above a whole number from adding a frame. A device's
            // frame rate varies instead.
            int frames = (int)Math.Ceiling(seconds * 30 - 1e-3);
            for (int i = 0; i < frames && !Engine.HasQuit; i++) Frame();
        }

        public static GameObject Object(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject root = Engine.roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed);
            if (root == null || parts.Length == 1) return root;
            return root.transform.FindExisting(string.Join("/", parts.Skip(1)))?.gameObject;
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static GameObject Target(string path, out string refusal)
        {
            GameObject go = Object(path);
            refusal = go == null ? "no such object" : !go.activeInHierarchy ? "inactive" : Cover(go) is GameObject over ? "covered by " + PathOf(over.transform) : null;
            return refusal == null ? go : null;
        }

        /// <summary>A stretched graphic drawn after the target (and not inside it) takes the raycast, as a dialog over a page does.</summary>
        static GameObject Cover(GameObject target)
        {
            var drawn = Engine.roots.ToList().SelectMany(Engine.Tree).Where(g => g.activeInHierarchy).ToList();
            var inside = new HashSet<GameObject>(Engine.Tree(target));
            // Unity tests the pointer position against each graphic's rectangle, but position is
            // ignored here. Any later stretched raycast graphic blocks the target, and a smaller
            // one never does.
            return drawn.Skip(drawn.IndexOf(target) + 1).FirstOrDefault(g => !inside.Contains(g)
                && ((RectTransform)g.transform).Stretched && g.components.OfType<Graphic>().Any(c => c.enabled && c.raycastTarget));
        }

        /// <summary>Sends the event to the first object from the target up that handles it, as Unity's event system does.</summary>
        static bool Raise<T>(GameObject go, Action<T> send, bool checkInteractable, out string refusal) where T : class
        {
            refusal = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                if (checkInteractable && handlers.All(h => h is Selectable s && !s.interactable)) { refusal = "not interactable"; return false; }
                foreach (var h in handlers)
                {
                    try { send(h); } catch (Exception e) { Debug.LogException(e); }
                }
                return true;
            }
            return false;
        }

        public static bool Tap(string path) => Hold(path, 0);

        public static bool Hold(string path, float seconds)
        {
            GameObject go = Target(path, out string refusal);
            if (go == null) { Engine.Out.WriteLine($"tap refused: {path}: {refusal}"); return false; }
            var data = new PointerEventData { pointerPress = go };
            Raise<IPointerDownHandler>(go, h => h.OnPointerDown(data), false, out _);
            if (seconds > 0) Wait(seconds);
            Raise<IPointerUpHandler>(go, h => h.OnPointerUp(data), false, out _);
            bool clicked = Raise<IPointerClickHandler>(go, h => h.OnPointerClick(data), true, out refusal);
            if (refusal != null) Engine.Out.WriteLine($"tap refused: {path}: {refusal}");
            Frame();
            return clicked && refusal == null;
        }

        public static bool Type(string path, string text)
        {
            GameObject go = Target(path, out string refusal);
            InputField field = go?.components.OfType<InputField>().FirstOrDefault();
            if (field == null || !field.interactable) { Engine.Out.WriteLine($"type refused: {path}: {refusal ?? "no input field"}"); return false; }
            field.text = text;
            field.onEndEdit.Invoke(text);
            Frame();
            return true;
        }

        public static void Key(KeyCode key)
        {
            Input.Press(key);
            Frame();
        }

        /// <summary>OnApplicationFocus and OnApplicationPause to every behaviour, as the phone's home button does.</summary>
        public static void Focus(bool focus)
        {
            Engine.SendToAll("OnApplicationFocus", focus);
            Engine.SendToAll("OnApplicationPause", !focus);
            Frame();
        }

        public static void Quit()
        {
            Application.Quit();
            Frame();
        }

        /// <summary>Each active Text under PATH as "path: text".</summary>
        public static List<string> Show(string path = null)
        {
            var lines = new List<string>();
            IEnumerable<GameObject> tops = path == null ? Engine.roots.ToList() : new[] { Object(path) }.Where(g => g != null);
            foreach (var top in tops)
                foreach (var g in Engine.Tree(top))
                    if (g.activeInHierarchy)
                        foreach (var text in g.components.OfType<Text>())
                            if (text.enabled && !string.IsNullOrEmpty(text.text)) lines.Add(PathOf(g.transform) + ": " + text.text);
            return lines;
        }

        /// <summary>Reads commands: tap PATH, hold PATH S, type PATH TEXT, key NAME, focus on|off, wait S, show [PATH], quit.</summary>
        public static void Run(TextReader reader, TextWriter writer)
        {
            Engine.Out = writer;
            Frame();
            string line;
            while (!Engine.HasQuit && (line = reader.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string rest = words.Length > 1 ? words[1].Trim() : null;
                try
                {
                    switch (words[0])
                    {
                        case "": case "#": break;
                        case "tap": Tap(rest); break;
                        case "hold":
                            int cut = rest.LastIndexOf(' ');
                            Hold(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture)); break;
                        case "type":
                            string[] pt = rest.Split(' ', 2);
                            Type(pt[0], pt.Length > 1 ? pt[1] : ""); break;
                        case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                        case "focus": Focus(rest == "on"); break;
                        case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                        case "show": foreach (var l in Show(rest)) writer.WriteLine(l); break;
                        case "quit": Quit(); break;
                        default: writer.WriteLine("unknown command: " + words[0]); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is NullReferenceException)
                {
                    writer.WriteLine("bad command: " + line);
                }
                writer.Flush();
            }
            if (!Engine.HasQuit) Quit();
            writer.Flush();
        }
    }
}
