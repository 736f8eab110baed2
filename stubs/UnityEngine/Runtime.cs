// Stand-in for the Unity engine (UnityEngine.dll): time, screen, application, input, log, GUI and
// saved preferences, as an Android phone with a 1280x720 screen gives them. EngineHost sets them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android = 11 }

    public enum UserAuthorization { WebCam = 1 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        /// <summary>The user grants the camera.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return new AsyncOperation { m_done = true, progress = 1 };
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Unity vibrates the device here, while this stub only writes a log line.
            Debug.Log("[phone] vibrate");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.WriteLog(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            EngineHost.WriteLog("ERROR: " + message);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }

    /// <summary>The host sets the input of each frame. A finger down holds mouse button 0, as on a
    /// phone.</summary>
    public static class Input
    {
        internal static Touch[] s_touches = new Touch[0];
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return s_touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool anyKey { get { return s_keysDown.Count > 0 || touchCount > 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        public static bool GetKey(KeyCode key)
        {
            return key == KeyCode.Mouse0 ? GetMouseButton(0) : s_keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_touches.Any(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Ended;
        }

        public static Vector3 mousePosition
        {
            get { return s_touches.Length > 0 ? (Vector3)s_touches[0].position : Vector3.zero; }
        }
    }

    /// <summary>OnGUI draws as text: labels and buttons are listed for the host, and a button is
    /// pressed when the host clicks its text.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
            EngineHost.GuiLines.Add(text);
        }

        public static bool Button(Rect position, string text)
        {
            EngineHost.GuiLines.Add("[" + text + "]");
            return EngineHost.GuiClick == text;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            EngineHost.GuiLines.Add(text);
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Always 0 here, which in Unity means no control is in use. Unity gives the id of the
        /// control the user is working with.
        /// </summary>
        public static int hotControl { get { return 0; } }
    }

    /// <summary>Kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_path;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_values == null || s_path != path)
                {
                    s_path = path;
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int eq = line.IndexOf('=');
                            s_values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Dictionary<string, string> values = Values;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(s_path, values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
        }

        internal static void Forget() { s_values = null; }
    }
}
