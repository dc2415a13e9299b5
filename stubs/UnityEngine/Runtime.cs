// Stand-in for the engine's runtime services (UnityEngine): Time, Application, Screen, SystemInfo, PlayerPrefs, Input, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Time
    {
        const float Frame = 1f / Engine.FrameRate;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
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
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
        internal static void ResetClock()
        {
            time = unscaledTime = realtimeSinceStartup = 0f;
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
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320f;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn Device";
    }

    // Kept in memory and written to "PlayerPrefs.txt" in the persistent data folder on each change.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            try
            {
                var sb = new StringBuilder();
                foreach (var kv in values)
                {
                    string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
                }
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
                if (p.Length != 3) continue;
                string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                if (p[0] == "i" && int.TryParse(v, out int i)) values[k] = i;
                else if (p[0] == "f" && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) values[k] = f;
                else if (p[0] == "s") values[k] = v;
            }
        }

        internal static void Clear(bool save) { values.Clear(); if (save) Save(); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(Vector2 position, TouchPhase phase, int fingerId = 0)
        {
            this.position = position; this.phase = phase; this.fingerId = fingerId;
            deltaPosition = Vector2.zero; tapCount = 1;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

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
        public static bool GetMouseButtonUp(int button) => button == 0 && current.Count > 0 && (current[0].phase == TouchPhase.Ended || current[0].phase == TouchPhase.Canceled);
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
                var n = t; n.phase = TouchPhase.Stationary; n.deltaPosition = Vector2.zero; next.Add(n);
            }
            current = next;
        }

        internal static void ResetInput()
        {
            current = new List<Touch>(); pending = null; keysUp.Clear(); pendingKeysUp.Clear(); lastMouse = Vector3.zero;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string s) { try { Engine.Log?.WriteLine(s); } catch { } }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception)
        {
            var lines = new List<string>();
            foreach (var l in exception.ToString().Split('\n'))
                if (!l.TrimStart().StartsWith("at System.Reflection.") && !l.TrimStart().StartsWith("at System.RuntimeMethodHandle.")) lines.Add(l.TrimEnd('\r'));
            string s = string.Join("\n", lines);
            Engine.Exceptions.Add(s);
            Write(s);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
