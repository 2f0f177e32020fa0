// Stand-in of UnityEngine's Time, Debug, Application, Screen, Input, PlayerPrefs, Android bridge, Social, iOS and SceneManagement APIs for running the game's scripts headless; not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Player.Dt;
        public static float time => (float)Player.time;
        public static float realtimeSinceStartup => (float)(Player.time + Player.paused);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => EngineHost.Print("warning: " + message);
        public static void LogError(object message) => EngineHost.Print("error: " + message);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Always false here; Unity gives true inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("open url: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes here; Unity's are read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Player.keysUp.Contains(key);
    }

    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store = new Store();
        private static string file;

        internal static string File
        {
            get
            {
                return file;
            }
            set
            {
                file = value;
                if (value != null && System.IO.File.Exists(value))
                {
                    store = JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(value)) ?? new Store();
                }
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.strings.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            store.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            store.strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.strings.Remove(key);
        }

        /// <summary>
        /// Writes JSON only when File is set, otherwise prefs stay in memory; Unity stores them on
        /// the device.
        /// </summary>
        public static void Save()
        {
            if (file != null)
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                Directory.CreateDirectory(dir);
                System.IO.File.WriteAllText(file, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        internal static void Clear()
        {
            file = null;
            store = new Store();
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            // Only the ILBridge exit call acts here, setting the quit flag and saving prefs; other
            // calls are just printed, while Unity runs the Java static method.
            if (className == "org.roid.sharp.ILBridge" && methodName == "exit")
            {
                EngineHost.Print("android: exit");
                Player.quit = true;
                PlayerPrefs.Save();
                return;
            }
            EngineHost.Print("android: " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            // Reads no Java field: an AndroidJavaObject type gets a new wrapper named class.field
            // and any other type its default, where Unity returns the field's value.
            return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class Social
    {
        private sealed class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                EngineHost.Print("social: no platform");
                callback?.Invoke(false);
            }
        }

        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active != null ? Active.localUser : new NoUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null)
            {
                Active.ReportScore(score, board, callback);
                return;
            }
            EngineHost.Print("social: no platform");
            callback?.Invoke(false);
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null)
            {
                Active.ShowLeaderboardUI();
                return;
            }
            EngineHost.Print("social: no platform");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.iOS
{
    public enum DeviceGeneration
    {
        Unknown,
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Player.scene };

        public static void LoadScene(int sceneBuildIndex) => Player.pendingScene = sceneBuildIndex;
    }
}
