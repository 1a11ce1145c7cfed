// Stand-in of the Unity engine: prefs in memory, the application, the log, resources read from the
// output's Resources folder, and the immediate-mode GUI with host clicks and a clipboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value here, where Unity takes it from the build's player settings.
        /// </summary>
        public static string identifier = "com.example.game";

        /// <summary>What OpenURL was asked to open, in order: there is no browser here.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Reset() { openedURLs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception e) { Console.WriteLine("[exception] " + e); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any type other than TextAsset yields null, whereas Unity also loads textures,
            // prefabs and other assets.
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public class GUIStyle { }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    public class TextEditor
    {
        public string text = "";
        string selected = "";

        public void SelectAll() { selected = text; }
        public void Copy()
        {
            GUIUtility.systemCopyBuffer = selected;
            Debug.Log("clipboard: " + selected);
        }
    }

    public static class GUI
    {
        static Vector2? click, pendingClick;

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color backgroundColor = Color.white;

        /// <summary>What the last frame's OnGUI drew, for the host to read.</summary>
        public static List<string> drawn = new List<string>(), drawing = new List<string>();

        /// <summary>
        /// Position and style are ignored: only the text is recorded.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style = null) { drawing.Add("label " + text); }

        /// <summary>True once when the host's click of this frame falls inside the button.</summary>
        public static bool Button(Rect position, Texture image)
        {
            Vector3 min = matrix.MultiplyPoint(new Vector3(position.x, position.y));
            Vector3 max = matrix.MultiplyPoint(new Vector3(position.x + position.width, position.y + position.height));
            Rect onScreen = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            drawing.Add("button " + (image != null ? image.name : "") + " " + onScreen);
            if (click.HasValue && onScreen.Contains(click.Value))
            {
                click = null;
                return true;
            }
            return false;
        }

        /// <summary>The host's click, in GUI screen coordinates (y down), for the next frame.</summary>
        public static void Click(Vector2 position) { pendingClick = position; }

        internal static void BeginFrame()
        {
            click = pendingClick;
            pendingClick = null;
            matrix = Matrix4x4.identity;
            drawing = new List<string>();
        }

        internal static void EndFrame()
        {
            drawn = drawing;
            click = null;
        }

        internal static void Reset()
        {
            click = pendingClick = null;
            drawn = new List<string>();
            GUIUtility.systemCopyBuffer = "";
        }
    }
}
