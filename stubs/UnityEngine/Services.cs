// Stands in for the Unity engine's services: time, input, screen, application, PlayerPrefs,
// the debug log and scene loading. Input and time are driven by Engine (the host's part).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double elapsed;

        /// Scaled: the frame's seconds times timeScale.
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)elapsed; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            elapsed = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// Mouse button 0 is the touch from Engine.Touch/Drag/Release; keys come from Engine.Press.
    public static class Input
    {
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static bool mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 can ever be down, so buttons 1 and 2 always give false in this stub, while
        /// Unity reads the right and middle mouse buttons for them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void ClearEdges()
        {
            mouseDown = false;
            mouseUp = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            ClearEdges();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// Prints "Browser: <url>".
        public static void OpenURL(string url)
        {
            // Unity opens the URL in the system browser instead.
            Console.WriteLine("Browser: " + url);
        }

        /// A scene load at the end of the frame.
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }

        [Obsolete("Use SceneManager.GetActiveScene")]
        public static string loadedLevelName { get { return Engine.ActiveScene; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // This goes to standard error, not to Unity's console and player log.
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// Kept in the file Engine.PrefsFile (written on each change), or in memory when it is null.
    public static class PlayerPrefs
    {
        internal static string file;
        static readonly Dictionary<string, (char type, string value)> values = new Dictionary<string, (char, string)>();

        /// Replaces the values with the file's: lines of type (i, f or s), key and value, tab-separated.
        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0].Length == 1)
                {
                    values[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                }
            }
        }

        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            var text = new StringBuilder();
            foreach (var entry in values)
            {
                text.Append(entry.Value.type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(entry.Value.value)).Append('\n');
            }
            File.WriteAllText(file, text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                text.Append(c);
            }
            return text.ToString();
        }

        static string Get(string key, char type)
        {
            return values.TryGetValue(key, out var entry) && entry.type == type ? entry.value : null;
        }

        static void Set(string key, char type, string value)
        {
            values[key] = (type, value);
            // Every set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// At the end of the frame: the scene objects not kept are destroyed, then the scene is built.
        public static void LoadScene(string sceneName)
        {
            Engine.QueueLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.QueueLoad(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene, buildIndex = Engine.ActiveSceneIndex };
        }
    }
}
