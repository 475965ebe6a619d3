// Stand-in for Unity's UnityEngine (written from the game's calls): input fed by the host, application, screen, scenes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, H, L, P, Q, S, V, W, X, Z, KeypadEnter, Mouse0, Mouse1, Mouse2
    }

    public struct Touch { public Vector2 position; }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;

        public static void SetKey(KeyCode k, bool isDown)
        {
            if (isDown) { held.Add(k); nextDown.Add(k); } else { held.Remove(k); nextUp.Add(k); }
        }
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(nextDown); up.UnionWith(nextUp); nextDown.Clear(); nextUp.Clear();
        }
        internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXPlayer, OSXEditor, WindowsPlayer, WindowsEditor }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                // The path comes from the GAME_DATA_PATH environment variable, else a folder under
                // local application data, and the folder is created on each read, not the
                // per-platform path Unity chooses.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "prisavo-futbol");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Platform and version are fixed values here, not read from the running build as in Unity.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string version => "1.0";
        public static int targetFrameRate;
        public static bool runInBackground;
        public static void Quit() => Runtime.Quit();
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public enum ScreenOrientation { LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720, whereas Unity reports the real window size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static int sleepTimeout;
        public static ScreenOrientation orientation;
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
        public static int masterTextureLimit;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        public static void Register(string scene, Action build) => builders[scene] = build;
        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode) => pending.Add((name, mode));

        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode) = pending[0]; pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                    foreach (var g in Runtime.objects.ToArray()) if (g.transform.parent == null) Runtime.DestroyNow(g);
                builders[name]();
            }
        }
        internal static void Clear() { builders.Clear(); pending.Clear(); }
    }
}
