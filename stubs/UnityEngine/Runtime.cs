// Stand-in for the Unity engine's runtime services (UnityEngine): time, screen, input, application, prefs, resources, log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one sixtieth of a second in this stub, unlike Unity, where it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        public static bool simulateMouseWithTouches = true;

        /// <summary>
        /// At most one touch in this stub, unlike Unity, which counts every finger on the screen.
        /// </summary>
        public static int touchCount => Host.touch.HasValue ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return Host.touch.Value;
        }

        public static bool GetKeyUp(KeyCode key) => Host.releasedKey == key;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get; internal set; }
        public static string persistentDataPath => Host.dataFolder;

        /// <summary>
        /// Only logs the URL in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Host.Log("open URL " + url);
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Host.dataFolder, "PlayerPrefs.json");

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
            {
                string type = entry.Value[0], text = entry.Value[1];
                values[entry.Key] = type == "int" ? int.Parse(text) : type == "float" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
            }
        }

        public static void Save()
        {
            var stored = values.ToDictionary(e => e.Key, e => new[] { e.Value is int ? "int" : e.Value is float ? "float" : "string", Convert.ToString(e.Value, System.Globalization.CultureInfo.InvariantCulture) });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
        }

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        public static IEnumerable<KeyValuePair<string, object>> All => values.OrderBy(e => e.Key);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// Reads Resources/NAME.* beside the program; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            if (file == null) return null;
            // Any file comes back as a TextAsset, so any other T gives null here, unlike Unity,
            // which loads textures, prefabs and other asset types.
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) } as T;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
    }

    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
