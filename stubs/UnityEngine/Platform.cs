// Stand-in for the Unity engine (not Unity itself): time, input, screen, application, saved preferences,
// JSON and logging, with only the members that Color Jumper's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, OSXEditor, WindowsPlayer, WindowsEditor, LinuxPlayer, LinuxEditor }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Comma, Period, BackQuote,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Home, End, PageUp, PageDown,
        RightShift, LeftShift, RightControl, LeftControl
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// An unknown key name gives false in this stub, whereas Unity throws an ArgumentException
        /// for it.
        /// </summary>
        public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode key) && GetKey(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool anyKeyDown { get { return held.Any(k => !previous.Contains(k)); } }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which returns the configured axis's value.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static string[] GetJoystickNames() { return new string[0]; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen = true;
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ColorJumper");
        /// <summary>
        /// Fixed at LinuxPlayer on every machine, unlike Unity, which reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground;
        /// <summary>A real folder; the host and the tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; PlayerPrefs.forget(); }
        }
        /// <summary>
        /// Only sets a flag here, while Unity's Quit ends a running player.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
        /// <summary>
        /// Logs the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Opening " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, int> prefs
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                return values;
            }
        }
        internal static void forget() { values = null; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void Save() { File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return obj == null ? "" : write(obj).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)read(JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON must represent an object type."), typeof(T));
        }

        static JsonNode write(object value)
        {
            if (value == null) return null;
            if (value is string || value.GetType().IsPrimitive) return JsonValue.Create(value);
            if (value is IEnumerable list) return new JsonArray(list.Cast<object>().Select(write).ToArray());
            JsonObject node = new JsonObject();
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) node[f.Name] = write(f.GetValue(value));
            return node;
        }

        static object read(JsonNode node, Type type)
        {
            if (node == null) return type == typeof(string) ? "" : null;
            if (type == typeof(string) || type.IsPrimitive) return node.Deserialize(type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonNode n in node.AsArray()) items.Add(read(n, item));
                if (!type.IsArray) return items;
                Array array = Array.CreateInstance(item, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (node.AsObject().TryGetPropertyValue(f.Name, out JsonNode value)) f.SetValue(obj, read(value, f.FieldType));
            return obj;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild;   // a development build: the host sets it
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class GUI
    {
        public static Color color;
        public static int depth;
        /// <summary>
        /// Draws nothing in this stub, unlike Unity's GUI.DrawTexture.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Cursor { public static bool visible; }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
