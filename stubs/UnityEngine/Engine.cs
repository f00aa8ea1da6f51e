// Stand-in for UnityEngine's services: Time, Application, Debug, PlayerPrefs (a file under
// persistentDataPath), Resources (src/Resources files and blank placeholders), AssetBundle, Input,
// Screen, Camera, SceneManager, JsonUtility and the asset types (Sprite, Texture, AudioClip, TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime => unscaledDeltaTime * timeScale;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Follows the stepped unscaled time here rather than the wall clock, as Unity's does.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale = 1;
        internal static void Reset() { time = 0; unscaledTime = 0; unscaledDeltaTime = 0; timeScale = 1; }
        internal static void Advance(float dt) { unscaledDeltaTime = dt; unscaledTime += dt; time += dt * timeScale; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor }

    public static class Application
    {
        /// <summary>
        /// Settable here, and Host.Reset sets it; in Unity this property is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        // The phone stand-in (AndroidJavaClass) is the platform the game runs on here.
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate;
        /// <summary>
        /// Fixed at "1.0" here; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// Only raises a flag for the host loop to read; Unity shuts the player down.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public interface ILogger { bool logEnabled { get; set; } }
    public static class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>Where Log lines go; null drops them (errors still reach stderr).</summary>
        public static TextWriter Output;
        public static void Log(object m) { if (unityLogger.logEnabled) Output?.WriteLine(m); }
        public static void Log(object m, Object context) => Log(m);
        /// <summary>
        /// Warnings go out as plain Log lines here, where Unity logs them with the warning type.
        /// </summary>
        public static void LogWarning(object m) => Log(m);
        public static void LogError(object m) { if (unityLogger.logEnabled) Console.Error.WriteLine(m); }
        public static void LogError(object m, Object context) => LogError(m);
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        internal static void Reload() => values = null;
        /// <summary>
        /// Each change is written to the file at once; Unity writes changes on Save or on quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public class Texture : Object { public int width = 4, height = 4; }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
        /// <summary>
        /// The data is ignored, the size kept and the result always true; Unity decodes PNG or JPG
        /// data, resizes the texture to it and returns false on data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) => true;
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(4, 4);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        /// <summary>
        /// The rect and pivot are ignored here; Unity cuts the sprite from the texture by the rect.
        /// </summary>
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, name = t?.name ?? "" };
    }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Clear() => cache.Clear();
        static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Finds the game's class named as the path's last part (Dialogs/ShopDialog -> ShopDialog).</summary>
        internal static Type ComponentType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// Sprite, texture and audio requests get a blank placeholder whatever the path, and a
        /// TextAsset with no file gets empty text; Unity's Resources.Load returns null when nothing
        /// is at the path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (cache.TryGetValue(path + "|" + type, out var hit) && hit) return hit;
            Object result;
            var file = new[] { ".json", ".txt", ".bytes" }.Select(e => Path.Combine(Dir, path + e)).FirstOrDefault(File.Exists);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null)) result = new TextAsset(file != null ? File.ReadAllText(file) : "");
            else if (type == typeof(Sprite)) result = new Sprite();
            else if (type == typeof(Texture2D) || type == typeof(Texture)) result = new Texture2D(4, 4);
            else if (type == typeof(AudioClip) || (type == typeof(Object) && path.StartsWith("Sounds"))) result = new AudioClip();
            else
            {
                var ct = ComponentType(last);
                if (ct == null || (typeof(Component).IsAssignableFrom(type) && !type.IsAssignableFrom(ct))) return null;
                // One prefab per path, whatever type it is asked as (as in Unity).
                var go = cache.TryGetValue(path + "|prefab", out var made) && made ? (GameObject)made : Host.CreateAsset(last, ct);
                // A dialog prefab is a root UI object: it holds its own Canvas, as DialogBase expects.
                if (path.StartsWith("Dialogs/") && go.GetComponent<Canvas>() == null) go.AddComponent<Canvas>();
                cache[path + "|prefab"] = go;
                result = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            result.name = last;
            cache[path + "|" + type] = result;
            return result;
        }
        public static void UnloadAsset(Object o) { }
    }

    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        /// <summary>Null for a missing file, else a bundle whose assets are blank placeholders named as asked.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var b = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
            loaded.Add(b);
            return b;
        }
        /// <summary>
        /// The argument is ignored; in Unity, true also destroys the objects loaded from the
        /// bundles.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        public Object LoadAsset(string name, Type type)
        {
            Object o = type == typeof(Sprite) ? new Sprite() : type == typeof(Texture2D) ? new Texture2D(4, 4) : type == typeof(AudioClip) ? new AudioClip()
                     : type == typeof(TextAsset) ? new TextAsset() : (Object)Host.CreateAsset(name, null);
            o.name = name;
            return o;
        }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            var r = new AssetBundleRequest();
            r.Complete();
            return r;
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var r = new AssetBundleRequest { asset = LoadAsset<T>(name) };
            r.Complete();
            return r;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool pressed, pressedThisFrame, releasedThisFrame, pendingPress, pendingRelease, byMouse;
        static Touch touch;
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => !byMouse && (pressed || releasedThisFrame) ? 1 : 0;
        public static Touch GetTouch(int i) => i < touchCount ? touch : throw new ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButtonDown(int b) => b == 0 && pressedThisFrame;
        public static bool GetMouseButtonUp(int b) => b == 0 && releasedThisFrame;

        internal static void Reset() { pending.Clear(); down.Clear(); pressed = pressedThisFrame = releasedThisFrame = pendingPress = pendingRelease = byMouse = false; mousePosition = Vector3.zero; touch = default; }
        internal static void PressKey(KeyCode k) => pending.Add(k);
        /// <summary>A press of the mouse (no touch) or of a finger (touch 0 and the mouse move along).</summary>
        internal static void Press(Vector2 p, bool mouse = false) { byMouse = mouse; mousePosition = p; pressed = true; pendingPress = true; touch = new Touch { position = p, phase = TouchPhase.Began }; }
        internal static void Move(Vector2 p) { touch = new Touch { position = p, deltaPosition = p - (Vector2)mousePosition, phase = TouchPhase.Moved }; mousePosition = p; }
        internal static void Release(Vector2 p) { mousePosition = p; pressed = false; pendingRelease = true; touch = new Touch { position = p, phase = TouchPhase.Ended }; }
        internal static void BeginFrame()
        {
            foreach (var k in pending) down.Add(k);
            pending.Clear();
            pressedThisFrame = pendingPress; pendingPress = false;
            releasedThisFrame = pendingRelease; pendingRelease = false;
        }
        internal static void EndFrame()
        {
            down.Clear();
            pressedThisFrame = false;
            releasedThisFrame = false;
            if (pressed && touch.phase == TouchPhase.Began) touch.phase = TouchPhase.Stationary;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size; Unity reports the device's actual screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;
        public static Camera main => mainCamera ? mainCamera : mainCamera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        // Screen-space overlay: a screen point is a world point.
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true; Unity returns false when the
            // point cannot be projected onto the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => RectangleContainsScreenPoint(rect, screenPoint);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string name) => Host.LoadSceneAsync(name);
        /// <summary>
        /// Builds the scene at once here; Unity loads it in the next frame.
        /// </summary>
        public static void LoadScene(string name) => Host.LoadScene(name);
    }
}
