// Stand-in for UnityEngine's value types, device and platform services, assets and engine components.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four components are zero here, while Unity's identity has w equal to 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            // Only the #RRGGBB and #RRGGBBAA forms are read here; Unity also accepts #RGB, #RGBA
            // and color names such as red.
            if (htmlString == null || !htmlString.StartsWith("#") || (htmlString.Length != 7 && htmlString.Length != 9)) return false;
            if (!uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out uint v)) return false;
            if (htmlString.Length == 7) v = (v << 8) | 0xff;
            color = new Color((v >> 24 & 0xff) / 255f, (v >> 16 & 0xff) / 255f, (v >> 8 & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);
        public static void LogError(object message) => Engine.Out.WriteLine(message);
        public static void LogException(Exception exception)
        {
            Engine.Errors++;
            Engine.Out.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/30 second that timeScale does not scale; in Unity it is the measured frame
        /// time multiplied by timeScale.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, where Unity reports the real display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        static Camera main_;
        /// <summary>
        /// Makes a camera when none exists yet; Unity returns the first enabled camera tagged
        /// MainCamera, or null.
        /// </summary>
        public static Camera main => main_ ?? (main_ = new GameObject("Main Camera").AddComponent<Camera>());
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "save";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Fixed values here; Unity reads the version from the player settings and the platform and
        /// reachability from the device.
        /// </summary>
        public static string version => "1.0.0";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        /// <summary>The loop ends after OnApplicationQuit reaches every behaviour and the scene is torn down.</summary>
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Only logs the address; Unity opens it in the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    /// <summary>Kept in a file under the data path.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                int i = line.IndexOf('=');
                if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
        /// <summary>
        /// Writes the whole file on each call; Unity keeps the change in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/NAME.* beside the assembly.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            // Only TextAsset loads; any other type gives null here, where Unity loads every asset
            // type.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : (T)(Object)new TextAsset(System.IO.File.ReadAllText(file)) { name = path };
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }
        /// <summary>
        /// Fixed device facts, where Unity reads the real device.
        /// </summary>
        public static string deviceModel => "Stand-in Phone";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => "Android OS (stand-in on " + Environment.OSVersion + ")";
        public static string processorType => "x86_64";
        public static int systemMemorySize => 4096;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static void Press(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSecondsRealtime : YieldInstruction { public float waitTime; public WaitForSecondsRealtime(float time) { waitTime = time; } }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>Called on the main thread in the first frame after the operation is done; at once when it is done already.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else Engine.completions.Add((this, value)); }
            remove => Engine.completions.Remove((this, value));
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playing stays true until Stop; in Unity it ends by itself when the clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float clipTime;
        public string playing { get; private set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public void Play(string stateName) { playing = stateName; clipTime = 0; }

        /// <summary>One frame of the clip being played (the controller's first, until Play names another): each event it passes calls its method on the object's scripts.</summary>
        internal void Advance(float deltaTime)
        {
            AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => playing == null || c.name == playing);
            float from = clipTime;
            clipTime += deltaTime;
            if (clip == null) return;
            foreach (AnimationEvent evt in clip.events.Where(e => e.time >= from && e.time < clipTime))
                foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(mb, evt.functionName);
        }
    }

    public class ParticleSystem : Component
    {
        internal MinMaxGradient start;
        public MainModule main => new MainModule(this);
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.start; set => ps.start = value; }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
    }

    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    /// <summary>There is no Java VM here: making one throws.</summary>
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { throw new AndroidJavaException("no Java VM: " + className); }
        public T CallStatic<T>(string methodName, params object[] args) => default;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}

namespace UnityEngine.Diagnostics
{
    /// <summary>Placeholder: the scripts import this namespace and call nothing in it.</summary>
    public static class Utils { }
}

namespace UnityEngine.Playables
{
    /// <summary>Placeholder: the scripts import this namespace and call nothing in it.</summary>
    public class PlayableDirector : Behaviour { }
}
