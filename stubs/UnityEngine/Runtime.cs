// Stand-in for Unity's engine (UnityEngine): time, input, log, player prefs, application, screen, GUI.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>The real clock: time at the start of the frame, and the time since the last one.</summary>
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last = -1;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // Unity caps a frame's delta at a third of a second.
            deltaTime = last < 0 ? 0.02f : (float)Math.Min(now - last, 1.0 / 3.0);
            last = now;
            time = (float)now;
        }
    }

    public static class Debug
    {
        /// <summary>The scripts run as in Unity's editor, a development build.</summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum KeyCode
    {
        None, Escape, Alpha1, Alpha9, C, G, J, M, R, S, T, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    /// <summary>Keys are what the host feeds: pressed for one frame, or held.</summary>
    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        /// <summary>The key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            queued.Add(key);
        }

        public static void HoldKey(KeyCode key, bool isHeld)
        {
            if (isHeld) held.Add(key);
            else held.Remove(key);
        }

        internal static void BeginFrame()
        {
            down = queued;
            queued = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key) || held.Contains(key);
        }

        /// <summary>"Horizontal" from the left and right arrows, "Vertical" from up and down: -1, 0 or 1.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            return 0;
        }
    }

    /// <summary>Kept in the JSON file named by the setting TEENPATTI_PREFS (default PlayerPrefs.json), read again at each scene load.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string path;

        internal static void Reload()
        {
            values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    path = Environment.GetEnvironmentVariable("TEENPATTI_PREFS") ?? "PlayerPrefs.json";
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(Values, Formatting.Indented));
            File.Move(temp, path, true);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }

        public static bool isPlaying { get { return !Engine.HasQuit; } }

        /// <summary>Set by the host to take the network away and give it back.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Engine.RequestQuit();
        }

        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    /// <summary>Immediate-mode GUI: labels are kept as the frame's screen text (Engine.GuiText).</summary>
    public static class GUI
    {
        public static Color contentColor = Color.white;

        public static void Label(Rect position, string text)
        {
            Engine.GuiText.Add(text);
        }
    }

    /// <summary>Labels drawn inside an area are indented by its depth on the text screen.</summary>
    public static class GUILayout
    {
        static int depth;

        public static void BeginArea(Rect screenRect)
        {
            depth++;
        }

        public static void EndArea()
        {
            depth--;
        }

        public static void Label(string text)
        {
            Engine.GuiText.Add(new string(' ', 2 * depth) + text);
        }

        /// <summary>Nobody drags the slider here: it keeps the value it is given.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            return value;
        }
    }
}
