// Stand-in for the Unity engine's services (UnityEngine): scenes, Resources (the host's prefabs and
// silent sound clips), PlayerPrefs (in memory, or in a file the host names), Input set by the host,
// Application (a desktop platform; Quit and OpenURL are printed), Debug (printed), Shader, blank
// textures, WWW (reads a file, or GETs an http(s) URL from any host), JsonUtility and the Android
// bridge (the share intent is printed). Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // As in Unity, the scene changes at the end of the frame.
        public static void LoadScene(string sceneName) => EngineLoop.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.RequestScene(EngineLoop.SceneName(sceneBuildIndex));

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.activeScene, buildIndex = EngineLoop.SceneIndex(EngineLoop.activeScene) };
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => EngineLoop.Prefab(path);

        // The game's sounds are not part of this build: a clip is a silent placeholder of that name.
        public static T Load<T>(string path) where T : AudioClip, new() => new T { name = path };
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => Store(key, value);
        public static void SetInt(string key, int value) => Store(key, value);

        public static void DeleteAll()
        {
            values.Clear();
            Store(null, null);
        }

        // Stand-in: the host names a file that keeps the values from one start to the next; without
        // one they stay in memory.
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (KeyValuePair<string, JsonElement> e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
            {
                values[e.Key] = e.Value.ValueKind == JsonValueKind.Number ? e.Value.GetInt32() : (object)e.Value.GetString();
            }
        }

        private static void Store(string key, object value)
        {
            if (key != null) values[key] = value;
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static bool mouseHeld, mousePressed;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mousePressed;

        // Stand-in: the host presses a key for the next frame.
        public static void PressKey(KeyCode key) => down.Add(key);

        // Stand-in: the host moves the pointer (a touch) in screen pixels, pressed or not.
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            mousePressed |= pressed && !mouseHeld;
            mouseHeld = pressed;
            mousePosition = screenPosition;
        }

        internal static void EndFrame()
        {
            down.Clear();
            mousePressed = false;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // Stand-in: settable so that a host can take the network away.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool hasQuit { get; private set; }

        public static void Quit()
        {
            hasQuit = true;
            Debug.Log("[Application] Quit");
        }

        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
    }

    public static class Debug
    {
        public static TextWriter Out = Console.Out;

        public static void Log(object message) => Out.WriteLine(message);
        public static void LogWarning(object message) => Out.WriteLine("Warning: " + message);

        public static void LogError(object message)
        {
            EngineLoop.Errors.Add(Convert.ToString(message));
            Out.WriteLine("Error: " + message);
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string shaderName) => new Shader { name = shaderName };
    }

    public enum TextureFormat { RGB24 }

    // A blank placeholder image.
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "blank";
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // Not a PNG: the blank (black) picture's bytes as held, three (RGB) a pixel.
        public byte[] EncodeToPNG() => new byte[width * height * 3];
    }

    public class WWWForm
    {
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
    }

    // Reads a file (file:// or a path) at once, or GETs an http(s) URL from any host in the background.
    // As in Unity, text is empty, not null, when nothing came; error tells why.
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<string> request;
        private string result;
        private string failure;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                request = client.GetStringAsync(url);
                return;
            }
            try
            {
                result = File.ReadAllText(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public bool isDone => request == null || request.IsCompleted;

        public string text
        {
            get
            {
                Settle();
                return result ?? string.Empty;
            }
        }

        public string error
        {
            get
            {
                Settle();
                return failure;
            }
        }

        private void Settle()
        {
            if (request == null || !request.IsCompleted || result != null || failure != null) return;
            if (request.IsCompletedSuccessfully) result = request.Result;
            else failure = request.Exception?.InnerException?.Message ?? "request failed";
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    // The device side of Android's Java bridge: an intent's calls are kept and printed when started.
    public class AndroidJavaObject
    {
        protected readonly string className;
        private readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            return this is T self ? self : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args.Length > 0 && args[0] is AndroidJavaObject intent)
            {
                Debug.Log("[Device] startActivity " + intent.Describe());
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            var result = new AndroidJavaObject(className + "." + methodName);
            foreach (object arg in args)
            {
                result.calls.Add(arg is AndroidJavaObject inner ? inner.Describe() : Convert.ToString(arg));
            }
            return result is T t ? t : default(T);
        }

        internal string Describe() => className + " [" + string.Join("; ", calls) + "]";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
