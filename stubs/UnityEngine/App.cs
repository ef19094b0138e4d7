// Stand-in for the Unity engine: Screen, Application, Debug and PlayerPrefs (kept in a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public enum LogType { Error = 0, Log = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Always false in this stub. On a phone, Unity gives true.
        /// </summary>
        public static bool isMobilePlatform => false;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        internal static void Log(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Error ? "Error: " + text : text);
            logMessageReceived?.Invoke(text, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
    }

    /// <summary>Saved on every change to the file named by PLAYERPREFS_PATH, else under LocalApplicationData.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = Read();

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != ""
            ? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VRTunnelRace", "PlayerPrefs.json");

        static Store Read() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static void Reset() { store = Read(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => store.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each Set writes the whole file at once in this stub. Unity keeps changes in memory until
        /// Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { store.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { store.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { store.strings[key] = value; Save(); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Only so that StoreMenu2's imports of these namespaces resolve; nothing calls it.</summary>
    public class GameCenterPlatform { }
}
