// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, Application, Screen, Input and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.UI { }

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, smoothDeltaTime, time, realtimeSinceStartup;
    }

    public static class Debug
    {
        public static readonly List<string> logs = new List<string>();
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }

        static void Write(string kind, object message)
        {
            logs.Add(kind + ": " + message);
            Console.Error.WriteLine(kind + ": " + message);
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Unload() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed, reassignable folder under the local application data directory, where Unity
        /// builds this path from the company and product names.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PianoGame");
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// Only records the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, while Unity reports the real screen's size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }
    }

    public static class Input
    {
        internal static Touch[] frameTouches = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded here; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    /// <summary>Orders a script's Update against the others, lowest first, as Unity's attribute does.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
}
