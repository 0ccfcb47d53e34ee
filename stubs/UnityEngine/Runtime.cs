// Stand-in for the engine's clock, input, screen, application, saved preferences, logging and
// script attributes. The host sets the input of each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 and read-only here. In Unity 0.02 is only the default, and scripts may set
        /// it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

        internal static void BeginFrame(float realDelta)
        {
            realtimeSinceStartup += realDelta;
            frameDelta = realDelta * timeScale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            time = 0f;
            realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameDelta = 0f;
            inFixedStep = false;
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseHeld, mouseWasHeld;

        /// <summary>Device tilt; the host sets it and it holds until changed.</summary>
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Host: mouse button 0 is held (or released) from the next frame on.</summary>
        public static void SetMouseButton(bool held) { mouseHeld = held; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is modelled, so any other button reads as never held, where Unity reports
        /// the real button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseWasHeld = mouseHeld;
        }

        internal static void Reset()
        {
            keysDown.Clear();
            mouseHeld = mouseWasHeld = false;
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A 1080 by 1920 portrait size unless the host sets it. Unity reports the real screen, and
        /// its width and height cannot be set by scripts.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum SystemLanguage { English, Turkish, Unknown }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>From the machine's culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "tr": return SystemLanguage.Turkish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>The named scene replaces the current one at the end of this frame.</summary>
        public static void LoadLevel(string name) { EngineHost.RequestScene(name); }

        public static void Quit()
        {
            Debug.Log("Application quit");
            EngineHost.QuitRequested = true;
        }
    }

    /// <summary>
    /// Saved values, kept in a JSON file between runs when a path is set; the tests run on empty
    /// prefs in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store = new Store();
        private static string path;
        private static bool changed;

        /// <summary>Host: reads the prefs file at this path (none: start empty, keep nothing).</summary>
        public static void Load(string file)
        {
            path = file;
            changed = false;
            store = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store()
                : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0) { return store.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return store.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return store.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { store.Ints[key] = value; changed = true; }
        public static void SetFloat(string key, float value) { store.Floats[key] = value; changed = true; }
        public static void SetString(string key, string value) { store.Strings[key] = value; changed = true; }

        internal static void SaveIfChanged()
        {
            if (!changed || path == null) return;
            changed = false;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(store));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Output.WriteLine(message); }
        public static void LogWarning(object message) { EngineHost.Output.WriteLine("warning: " + message); }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogStartDistance { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
