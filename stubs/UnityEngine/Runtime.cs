// Stand-in for UnityEngine's runtime services (headless .NET build): Time advanced by the host's
// frame loop, Input that the host sets, Application, Debug, PlayerPrefs kept in a file, and the
// script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            // Grows only by the steps the host passes in, so it is simulated time; in Unity
            // realtimeSinceStartup follows the wall clock whether or not frames run.
            realtimeSinceStartup += step;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Delete = 127
    }

    // What the player does, as the host sets it between frames: the pointer, its buttons and keys.
    // A press or release shows in GetMouseButtonDown/Up for the one frame that follows it.
    public static class Input
    {
        static Vector3 s_mousePosition;
        static readonly bool[] s_buttons = new bool[3];
        static readonly bool[] s_buttonsBefore = new bool[3];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysBefore = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return s_buttons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_buttons[button] && !s_buttonsBefore[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_buttons[button] && s_buttonsBefore[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key) && !s_keysBefore.Contains(key);
        }

        // Host: moves the pointer (screen pixels).
        public static void SetMousePosition(Vector3 position)
        {
            s_mousePosition = position;
        }

        // Host: presses or releases a mouse button.
        public static void SetMouseButton(int button, bool pressed)
        {
            s_buttons[button] = pressed;
        }

        // Host: presses or releases a key.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                s_keys.Add(key);
            }
            else
            {
                s_keys.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            Array.Copy(s_buttons, s_buttonsBefore, s_buttons.Length);
            s_keysBefore.Clear();
            s_keysBefore.UnionWith(s_keys);
        }

        internal static void Reset()
        {
            s_mousePosition = Vector3.zero;
            Array.Clear(s_buttons, 0, s_buttons.Length);
            Array.Clear(s_buttonsBefore, 0, s_buttonsBefore.Length);
            s_keys.Clear();
            s_keysBefore.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // The host's log: Debug's messages reach whoever listens here.
        public static event LogCallback logMessageReceived;

        // A headless player: never an editor platform.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Only stored in this stub; in Unity, setting it paces the player's frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static string persistentDataPath
        {
            get
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The addresses asked to open; a headless player opens none.
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        // A headless player does not quit; the request is logged.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // The stack trace passed on is always empty here, while Unity hands logMessageReceived
            // the caller's stack trace (as its stack trace settings allow) and also writes each
            // message to its own log.
            Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    // Values kept in a file under the persistent data path, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            // Any stored text that parses as an int is returned, so a value saved with
            // SetString("k", "5") reads back as 5 here; Unity keeps each key's type and gives the
            // default for a key stored as a string.
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            string s;
            // Likewise, a key saved with SetInt reads back as its digits here, where Unity gives
            // "" for a key that holds an int.
            return Values.TryGetValue(key, out s) ? s : "";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    // The engine calls static methods carrying this once, when the player starts.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}
