// Stand-in for the engine's runtime services (UnityEngine): Time, Application, Screen, SystemInfo, PlayerPrefs, Input, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }

    public static class Time
    {
        const float Frame = 1f / Engine.FrameRate;
        public static float time { get; private set; }
        /// <summary>
        /// realtimeSinceStartup only grows by the steps passed to Advance. Unity reads the real
        /// elapsed time instead.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float deltaTime { get; private set; } = Frame;
        public static float unscaledDeltaTime { get; private set; } = Frame;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
        internal static void ResetClock()
        {
            time = realtimeSinceStartup = 0f;
            frameCount = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = Frame;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "words-standin-data");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool isEditor => platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static string productName => "Words";
        public static int targetFrameRate { get; set; } = -1;
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Unity opens the link in a browser. This stub only appends the URL to OpenedUrls and logs
        /// it.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed portrait values, while Unity reports the real display's size and
        /// density.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 320f;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed name, while Unity reports the actual device model.
        /// </summary>
        public static string deviceModel => "StandIn Device";
    }

    // Kept in memory and written to "PlayerPrefs.txt" in the persistent data folder on each change (lines "i<TAB>key<TAB>value", escaped).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) { values[key] = value; Save(); }

        static void Save()
        {
            try
            {
                var sb = new StringBuilder();
                foreach (var kv in values)
                    sb.Append("i\t").Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value.ToString())).Append('\n');
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, sb.ToString());
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length == 3 && p[0] == "i" && int.TryParse(Uri.UnescapeDataString(p[2]), out int i)) values[Uri.UnescapeDataString(p[1])] = i;
            }
        }

        internal static void Clear() => values.Clear();
    }

    public enum TouchPhase { Began, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape = 27, F1 = 282 }

    // Touches and keys come from the host (Engine.SetTouches / PressKeyUp) and apply from the next frame.
    public static class Input
    {
        static List<Touch> current = new List<Touch>();
        static List<Touch> pending;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), pendingKeysUp = new HashSet<KeyCode>();
        static Vector3 lastMouse;

        public static int touchCount => current.Count;
        public static Touch GetTouch(int index) => current[index];
        public static Vector3 mousePosition => current.Count > 0 ? (Vector3)current[0].position : lastMouse;
        public static bool GetMouseButton(int button) => button == 0 && current.Count > 0 && current[0].phase != TouchPhase.Ended && current[0].phase != TouchPhase.Canceled;
        public static bool GetMouseButtonDown(int button) => button == 0 && current.Count > 0 && current[0].phase == TouchPhase.Began;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void SetTouches(Touch[] t) => pending = new List<Touch>(t ?? new Touch[0]);
        internal static void PressKeyUp(KeyCode key) => pendingKeysUp.Add(key);

        internal static void BeginFrame()
        {
            if (pending != null) { current = pending; pending = null; }
            keysUp.Clear();
            keysUp.UnionWith(pendingKeysUp);
            pendingKeysUp.Clear();
            if (current.Count > 0) lastMouse = current[0].position;
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
            var next = new List<Touch>();
            foreach (var t in current)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var n = t; n.phase = TouchPhase.Stationary; next.Add(n);
            }
            current = next;
        }

        internal static void ResetInput()
        {
            current = new List<Touch>(); pending = null; keysUp.Clear(); pendingKeysUp.Clear(); lastMouse = Vector3.zero;
        }
    }

    public static class Debug
    {
        static void Write(string s) { try { Engine.Log?.WriteLine(s); } catch { } }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        internal static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
        /// <summary>
        /// Unity prints the exception to its console. This stub drops reflection frames from the
        /// trace, adds the text to Engine.Exceptions and writes it through Engine.Log.
        /// </summary>
        public static void LogException(Exception exception)
        {
            var lines = new List<string>();
            foreach (var l in exception.ToString().Split('\n'))
                if (!l.TrimStart().StartsWith("at System.Reflection.") && !l.TrimStart().StartsWith("at System.RuntimeMethodHandle.")) lines.Add(l.TrimEnd('\r'));
            string s = string.Join("\n", lines);
            Engine.Exceptions.Add(s);
            Write(s);
        }
    }
}
