using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The server stand-in on the port that Resources/server.txt names; outside addresses reach it as the proxy.</summary>
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// The port is read once from the trimmed URI; a URI without an explicit port yields its
        /// scheme's default port.
        /// </summary>
        public static readonly int Port = new Uri(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "server.txt")).Trim()).Port;
        readonly Microsoft.AspNetCore.Builder.WebApplication app;

        /// <summary>
        /// As a module initializer this runs when the test assembly loads, so the proxy variable is
        /// set before any game or test code reads it, including in tests that start no Server.
        /// </summary>
        [ModuleInitializer]
        internal static void Proxy() => Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Port);
        public Server() { app = GameServer.Start(Port); }
        /// <summary>
        /// Blocks until the app has stopped, so a using block ends with the port closed before the
        /// next test starts.
        /// </summary>
        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
    }

    /// <summary>A launch of the game in this process: the scripts' statics start anew, as in a new process, and the scene is built.</summary>
    public sealed class Launch
    {
        /// <summary>
        /// Receives whatever Engine writes to Engine.Out; tests search it for analytics, OpenURL
        /// and posted-body lines.
        /// </summary>
        public readonly StringWriter Log = new StringWriter();
        public readonly string Save;

        public Launch(string scene = "Main", string save = null, params string[] flags)
        {
            // Without a save folder, a new GUID-named folder under the temp path gives the launch
            // an empty save; Relaunch passes the same folder to keep it.
            Save = save ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            // Statics are restored before the engine reset and scene load, so the scene's scripts
            // see their first-launch values.
            ResetStatics();
            Engine.Reset(Save, scene);
            Engine.Out = Log;
            // A fixed seed makes talent draws, random attribute splits and events repeat from run
            // to run.
            UnityEngine.Random.InitState(7);
            GameScene.Load(scene, flags);
            Player.Frame();
        }

        /// <summary>
        /// Holds each writable static field of the game assembly, mapped to a copy of its
        /// first-launch value; it is filled once per process.
        /// </summary>
        static Dictionary<FieldInfo, object> initial;

        /// <summary>The scripts' static fields back to the values they had before the first launch.</summary>
        static void ResetStatics()
        {
            // Only the first call records values; each later call just restores them.
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (Type type in typeof(GameMgr).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                {
                    // Forcing the static constructor runs the field initializers, so the recorded
                    // values are the real starting values and not defaults.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) initial[f] = Copy(f.GetValue(null));
                }
            }
            // Each restore stores a fresh copy, so a launch that fills a recorded list or
            // dictionary never changes the recorded value.
            foreach (var pair in initial) pair.Key.SetValue(null, Copy(pair.Value));
        }

        /// <summary>
        /// Makes a shallow copy. Null, strings, value types, delegates and Unity objects are shared
        /// as they are, and arrays are cloned. Generic collections are rebuilt with the constructor
        /// that takes a collection, so a List&lt;int&gt; holding 1 and 2 becomes a new list holding
        /// 1 and 2 with the same elements. Any other object is replaced by a new
        /// default-constructed instance of its type.
        /// </summary>
        static object Copy(object value)
        {
            if (value == null || value is string || value is ValueType || value is Delegate || value is UnityEngine.Object) return value;
            if (value is Array array) return array.Clone();
            if (value is IEnumerable && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
            return Activator.CreateInstance(value.GetType());
        }

        /// <summary>From the advice page's privacy yes to the main menu, its buttons ready.</summary>
        public Launch ToMenu()
        {
            Wait(1);
            // The privacy prompt shows only on some launches, so it is tapped only when active;
            // the 3.5 s wait that follows lets the menu buttons become ready.
            if (Active("AdvicePage/_Other")) Tap("AdvicePage/_Other/bg/yes");
            Wait(3.5f);
            return this;
        }

        public Launch Relaunch(string scene = "Main", params string[] flags) => new Launch(scene, Save, flags);
        public GameObject Find(string path) => Player.Object("GameRoot/Canvas/" + path);
        /// <summary>
        /// A missing object counts as inactive rather than throwing.
        /// </summary>
        public bool Active(string path) => Find(path)?.activeInHierarchy == true;
        /// <summary>
        /// Returns Player.Tap's result; tests assert false when a button is locked or covered by
        /// another page.
        /// </summary>
        public bool Tap(string path) => Player.Tap("GameRoot/Canvas/" + path);
        public string Text(string path) => Find(path)?.GetComponent<UnityEngine.UI.Text>()?.text;
        /// <summary>
        /// An empty path trims to GameRoot/Canvas and lists the whole canvas, one entry per line.
        /// </summary>
        public string Shown(string path = "") => string.Join("\n", Player.Show(("GameRoot/Canvas/" + path).TrimEnd('/')));
        public void Wait(float seconds) => Player.Wait(seconds);
    }
}
