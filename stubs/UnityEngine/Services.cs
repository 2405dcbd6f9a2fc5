// Plain stand-in for the Unity engine (UnityEngine), own code: time, input, screen and camera,
// the application, logging, PlayerPrefs, Resources and their assets, remote settings, audio and
// renderers (nothing is drawn or played: the host prints what they hold).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum KeyCode { None = 0, Escape = 27 }
    public enum SystemLanguage
    {
        Chinese, English, ChineseTraditional, ChineseSimplified, French, German, Spanish, Portuguese,
        Russian, Japanese, Korean, Italian, Unknown
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; private set; }
        public static float fixedTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 and cannot be set, unlike Unity, where Time.fixedDeltaTime can be
        /// assigned.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }
        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame counts as one sixtieth of a second scaled by timeScale, whatever time
            // really passes, unlike Unity, which measures the real frame time.
            deltaTime = timeScale / 60;
            time += deltaTime;
        }
        internal static void Reset() { timeScale = 1; deltaTime = time = fixedTime = 0; frameCount = 0; }
    }

    public static class Input
    {
        static Vector2 nextPosition, position;
        static bool nextDown, down, wasDown;
        static KeyCode nextKey, key;
        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Only button 0 is ever reported, and it follows the host's pointer, unlike Unity, which
        /// also reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
        public static bool GetKeyDown(KeyCode k) { return k != KeyCode.None && key == k; }
        internal static void SetPointer(Vector2 p, bool isDown) { nextPosition = p; nextDown = isDown; }
        internal static void PressKey(KeyCode k) { nextKey = k; }
        internal static void BeginFrame()
        {
            wasDown = down; down = nextDown; position = nextPosition;
            key = nextKey; nextKey = KeyCode.None;
        }
        internal static void Reset() { nextDown = down = wasDown = false; nextKey = key = KeyCode.None; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        /// <summary>
        /// Any enabled camera on an active object counts, found in scene order, unlike Unity, which
        /// takes only cameras tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// The orthographic mapping is used even when orthographic is false, and the camera's
        /// rotation is ignored, unlike Unity, which projects through the camera's full transform
        /// and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// The platform is always Android here, unlike Unity, which reports the platform the player
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "blockgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                return Enum.TryParse(c.Parent.EnglishName.Split(' ')[0], out SystemLanguage l) && l != SystemLanguage.Chinese ? l : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// The URL is only printed to the console, unlike Unity, which opens it in the browser or
        /// app that handles it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
    }

    public static class Debug
    {
        static string logPath;
        static StreamWriter log;
        static void Write(string kind, object message)
        {
            string path = Path.Combine(Application.persistentDataPath, "Player.log");
            if (log == null || logPath != path)
            {
                log?.Dispose();
                log = new StreamWriter(path, true) { AutoFlush = true };
                logPath = path;
            }
            log.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("error: ", message); }
        public static void LogException(Exception e) { Write("exception: ", e); }
    }

    /// <summary>Written through to PlayerPrefs.json in the persistent data path.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Store store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }
        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(store)); }
        internal static void Reload() { store = null; }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        /// <summary>
        /// Every set writes the whole store to disk at once, unlike Unity, which writes PlayerPrefs
        /// to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { internal string file; }
    public class Texture2D : Texture
    {
        /// <summary>Encodes the image file for real (ImageSharp).</summary>
        public byte[] EncodeToJPG()
        {
            using var image = SixLabors.ImageSharp.Image.Load(file);
            using var stream = new MemoryStream();
            SixLabors.ImageSharp.ImageExtensions.SaveAsJpeg(image, stream);
            return stream.ToArray();
        }
    }
    public class Sprite : Object { public Texture2D texture { get; internal set; } }

    /// <summary>Assets the host registered, else the files under Resources/ beside the program.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object asset)) return type.IsInstanceOfType(asset) ? asset : null;
            if (loaded.TryGetValue((path, type), out Object cached)) return cached;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string stem = Path.GetFileName(path);
            string file = !Directory.Exists(dir) ? null : Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem)
                .Concat(Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault();
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = ext == ".png" || ext == ".jpg";
            Object result;
            if (type == typeof(Texture2D) || type == typeof(Texture)) result = image ? new Texture2D { file = file } : null;
            else if (type == typeof(Sprite) || (type == typeof(Object) && image)) result = image ? new Sprite { texture = new Texture2D { file = file, name = stem } } : null;
            else if (type == typeof(AudioClip) || (type == typeof(Object) && (ext == ".wav" || ext == ".ogg" || ext == ".mp3"))) result = new AudioClip();
            else if (type == typeof(Font) || (type == typeof(Object) && (ext == ".ttf" || ext == ".otf"))) result = new Font();
            else if (type == typeof(TextAsset) || type == typeof(Object)) result = new TextAsset(File.ReadAllText(file));
            else result = null;
            if (result != null) result.name = stem;
            return loaded[(path, type)] = result;
        }
    }

    /// <summary>The remote settings server is a JSON file of key → string named by REMOTE_SETTINGS.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        static UpdatedEventHandler updated;
        static bool due, fired;
        static Dictionary<string, string> values = new Dictionary<string, string>();
        public static event UpdatedEventHandler Updated
        {
            add { updated += value; if (!fired) due = true; }
            remove { updated -= value; }
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        internal static void FireIfDue()
        {
            if (!due) return;
            due = false; fired = true;
            string file = Environment.GetEnvironmentVariable("REMOTE_SETTINGS");
            values = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
                foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            try { updated?.Invoke(); }
            catch (Exception e) { Engine.Fault(e); }
        }
        internal static void Reset() { updated = null; due = fired = false; values.Clear(); }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { if (clip != null) Console.WriteLine("sound: " + clip.name); }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
