// Stand-in for the Unity 4 engine's (UnityEngine) runtime services, headless: time, input, screen, GUI labels, curves, logging, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    // Mouse button 0 and the Escape key, fed by EngineHost.SetMouse / PressKey.
    public static class Input
    {
        internal static bool s_WantDown;
        internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static bool s_Held;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked here, so any other button gives false, while Unity reports the
        /// state of buttons 0, 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

        internal static void BeginFrame()
        {
            s_Held = s_WantDown;
            s_Keys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            s_Keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_WantDown = s_Held = false;
            s_PendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 768 by 1024 in this stub, whereas Unity returns the current size of the game
        /// window in pixels.
        /// </summary>
        public static int width { get { return 768; } }
        public static int height { get { return 1024; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Only sets a flag here, while Unity closes the running player and ignores the call in the
        /// editor.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// Only logs the address in this stub, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Empty body, so nothing is drawn, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    // Nothing is drawn: the labels of the frame are kept in LabelsThisFrame.
    public static class GUI
    {
        public static readonly List<string> LabelsThisFrame = new List<string>();
        public static Matrix4x4 matrix = Matrix4x4.identity;

        // Keeps the labels that fall on the screen.
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (position.x + position.width > 0f && position.x < Screen.width && position.y + position.height > 0f && position.y < Screen.height)
            {
                LabelsThisFrame.Add(text);
            }
        }
    }

    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    // Only Linear's: the straight line between its two keys, clamped outside them.
    public sealed class AnimationCurve
    {
        float m_Time0;
        float m_Value0;
        float m_Time1;
        float m_Value1;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { m_Time0 = timeStart, m_Value0 = valueStart, m_Time1 = timeEnd, m_Value1 = valueEnd };
        }

        public float Evaluate(float t)
        {
            return Mathf.Lerp(m_Value0, m_Value1, (t - m_Time0) / (m_Time1 - m_Time0));
        }
    }

    // Kept in a file: FilePath, else env UNITY_PLAYERPREFS, else playerprefs.txt in the current folder; written on every change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Values;
        static string s_Path;

        public static string FilePath
        {
            get { return s_Path ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt"; }
            set { s_Path = value; s_Values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        static string Get(string key, string type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(2) : null;
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i:");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
