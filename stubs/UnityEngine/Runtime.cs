// Stand-in for Unity's runtime services (Time, Input, Application, SystemInfo, Screen, Cursor, Debug,
// PlayerPrefs, AudioListener, AudioSource, SpriteRenderer, Sprite, Texture2D, ScreenCapture, Camera,
// LayerMask, WWW): plain, with no renderer, audio or window. Host facts come from Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixedStep ? Engine.FixedTime : Engine.FrameTime * Engine.timeScale;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.KeyHeld(key);
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
        public static bool GetKeyUp(KeyCode key) => Engine.KeyUp(key);
        /// <summary>
        /// An unknown name gives false here, where Unity throws an ArgumentException; names are
        /// matched, ignoring case, to this stub's KeyCode names, so a Unity key name such as "up"
        /// gives false.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        public static bool GetButton(string name) => Engine.ButtonHeld(name);
        public static bool GetButtonDown(string name) => Engine.ButtonDown(name);

        /// <summary>Unity's default axes: arrows or WASD.</summary>
        public static float GetAxis(string name)
        {
            // Unity's GetAxis is smoothed and reads joysticks too; here the value jumps straight
            // to -1, 0 or 1 from keys alone, and an unknown axis gives 0 where Unity throws an
            // ArgumentException.
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
            return 0;
        }

        public static int touchCount => Engine.touches.Count;
        public static Touch GetTouch(int index) => Engine.touches[index];
        public static string[] GetJoystickNames() => Engine.joystickNames;
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
        WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, XboxOne
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform => Engine.platform;
        public static string persistentDataPath => Engine.persistentDataPath;
        public static string dataPath => Engine.dataPath;
        /// <summary>Addresses asked for, in order; the stand-in only logs them.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Only a flag for Engine is set and execution continues, where Unity's Quit closes the
        /// player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType => Engine.deviceType;
    }

    public static class Screen
    {
        public static int width => Engine.screenWidth;
        public static int height => Engine.screenHeight;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Kept in memory, read from and saved to a file in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Engine.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                    }
                }
                return values;
            }
        }

        internal static void Clear() => values = new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? string.Empty;
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Engine.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public float pitch = 1f;
        public float volume = 1f;
        public void Play() => isPlaying = true;
        /// <summary>
        /// The delay is ignored and isPlaying turns true at once, where Unity starts after delay
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A blank placeholder: art is not part of the stand-in.</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot arguments are ignored, where Unity cuts the sprite from the texture
        /// by rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from the PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is accepted and no pixels are kept, where Unity's LoadImage also decodes
            // JPG and loads the image; width and height are read big-endian from bytes 16 to 23,
            // the IHDR fields of the PNG standard.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size: there is no renderer.</summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            File.WriteAllBytes(filename, BigGustave.PngBuilder.Create(Screen.width, Screen.height, false).Save());
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Only an orthographic camera is modelled; Unity's perspective projection is absent, so
        /// this and the methods built on it ignore fieldOfView.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.rotation * Vector3.forward);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only built-in layer names resolve; a project-defined layer gives -1 here, where Unity
        /// returns its index.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(builtIn, name);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        public void AddField(string name, int value) => AddField(name, value.ToString());
    }

    /// <summary>
    /// Makes the real HTTP request (GET, or POST of the form), answered before the next frame. The
    /// setting WWW_HOST (such as http://127.0.0.1:5080) replaces the scheme and host of every URL.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public bool isDone { get; private set; }
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }

        public WWW(string url) : this(url, null) { }

        /// <summary>
        /// The whole request runs inside the constructor, blocking the caller for up to the
        /// 10-second timeout, where Unity's WWW is asynchronous and isDone starts false.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(host) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                url = host.TrimEnd('/') + uri.PathAndQuery;
            }
            try
            {
                HttpRequestMessage request = form == null
                    ? new HttpRequestMessage(HttpMethod.Get, url)
                    : new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
                using (HttpResponseMessage response = client.Send(request))
                {
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            isDone = true;
        }

        /// <summary>The response is read and released in the constructor, so nothing is left to free.</summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single }

    /// <summary>Loads at the end of the frame; build indexes come from EditorBuildSettings.txt.</summary>
    public static class SceneManager
    {
        static Scene active = new Scene { name = string.Empty, buildIndex = -1 };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static string[] buildScenes;
        static string[] BuildScenes => buildScenes ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "EditorBuildSettings.txt"))
            .Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(BuildScenes[sceneBuildIndex]);

        internal static void SetActive(string name) => active = new Scene { name = name, buildIndex = Array.IndexOf(BuildScenes, name) };
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);

        internal static void Clear()
        {
            active = new Scene { name = string.Empty, buildIndex = -1 };
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.UI
{
    // Only a using directive names this namespace.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Video
{
    // Only a using directive names this namespace.
    internal static class NamespaceMarker { }
}
