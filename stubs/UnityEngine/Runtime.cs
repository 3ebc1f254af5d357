// Stand-in for Unity's runtime services (not Unity itself): Time, Input, Debug, PlayerPrefs, Application,
// Screen, Cursor, scene loading and UI buttons, with only the members that src/ and a host call.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime
        {
            // Always one step of 0.02 whatever real time passed, unlike Unity, which measures each
            // frame's real duration.
            get { return PlayerLoop.FrameTime; }
        }
    }

    public enum KeyCode
    {
        C = 99,
        Space = 32
    }

    // The host holds the axes and presses keys; a pressed key is down during the next frame only
    public static class Input
    {
        static float horizontal, vertical;
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return horizontal;
            }
            // An unknown axis gives 0 here, whereas Unity reports an axis not set up in its input
            // settings as an error; values also jump straight to the held amount, without Unity's
            // smoothing.
            return axisName == "Vertical" ? vertical : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static void HoldAxes(float h, float v)
        {
            horizontal = Math.Clamp(h, -1f, 1f);
            vertical = Math.Clamp(v, -1f, 1f);
        }

        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    // The player's log, not its screen
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    // Kept in memory, read from a file in the working folder at first use and written back by Application.Quit
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(FileName))
                {
                    foreach (string line in File.ReadAllLines(FileName))
                    {
                        string[] parts = line.Split('=');
                        if (parts.Length == 2 && int.TryParse(parts[1], out int value))
                        {
                            values[parts[0]] = value;
                        }
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        internal static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values())
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FileName, lines);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            // Only prefs are saved and quitting is raised; the host keeps running, while Unity's
            // player shuts down.
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed 1920, not the real screen width Unity reports.
            get { return 1920; }
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load takes effect at the end of the frame: every object is destroyed, then sceneLoaded lets the host fill the scene
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;
        static string pending;
        static LoadSceneMode pendingMode;

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            pendingMode = mode;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static void Apply()
        {
            if (pending == null)
            {
                return;
            }
            active = new Scene { name = pending };
            pending = null;
            World.Clear();
            sceneLoaded?.Invoke(active, pendingMode);
        }
    }
}
