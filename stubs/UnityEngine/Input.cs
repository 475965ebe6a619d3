// Stand-in for Unity's UnityEngine (written from the game's calls): input fed by the host, application, screen, scenes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public int fingerId; public TouchPhase phase; }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;

        public static void SetKey(KeyCode k, bool isDown)
        {
            if (isDown == held.Contains(k)) return;
            if (isDown) { held.Add(k); nextDown.Add(k); } else { held.Remove(k); nextUp.Add(k); }
        }
        public static void SetMouseButton(int b, bool isDown) => SetKey(KeyCode.Mouse0 + b, isDown);
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(nextDown); up.UnionWith(nextUp); nextDown.Clear(); nextUp.Clear();
        }
        internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "prisavo-futbol");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void Quit() => Runtime.Quit();
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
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
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pending.Add((name, mode));
        }

        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode) = pending[0]; pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in Runtime.objects.ToArray()) if (g.transform.parent == null && !g.keep) Runtime.DestroyNow(g);
                    Runtime.destroyQueue.RemoveAll(d => d.o.destroyed);
                }
                builders[name]();
            }
        }
        internal static void Clear() { builders.Clear(); pending.Clear(); }
    }
}
