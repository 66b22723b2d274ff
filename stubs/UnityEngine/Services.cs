// Stand-in for the Unity engine (not Unity itself): time, logging, the application, saved prefs,
// pointer input, the screen and camera, scene loading and WWW downloads, as the scripts call them.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary> Simulated time: each frame of the host adds 1/60 s. </summary>
    public static class Time
    {
        internal static double timeD;

        public static float time => (float)timeD;
        public static float unscaledTime => (float)timeD;
        public static float deltaTime => Host.FrameTime;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(Convert.ToString(message), LogType.Log);
        public static void LogError(object message) => Write(Convert.ToString(message), LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace);

        static void Write(string message, LogType type, string stackTrace = "")
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.RaiseLog(message, stackTrace ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary> A device would open its browser; the stand-in logs the URL. </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void RaiseLog(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    /// <summary> Saved values, kept for the life of the process. </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary> The pointer, as the host set it for this frame (Host.SetPointer). </summary>
    public static class Input
    {
        internal static Vector2 mousePositionField;
        internal static bool wantDown, down, prevDown;

        public static Vector3 mousePosition => mousePositionField;
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !prevDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !down && prevDown;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary> An orthographic camera: orthographicSize world units from the centre to the top of the screen. </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public class AsyncOperation : YieldInstruction, IDoneInstruction
    {
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary> A download with .NET's HTTP client, which honours the machine's proxy setting. </summary>
    public class WWW : IDoneInstruction
    {
        static readonly List<Task> pending = new List<Task>();
        readonly Task<(byte[] body, string error)> task;

        public WWW(string url)
        {
            task = Fetch(url);
            lock (pending) pending.Add(task);
        }

        static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
                using HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return (new byte[0], e.Message);
            }
        }

        /// <summary> A frame waits for the downloads in flight, so a download ends within the frame after it starts. </summary>
        internal static void WaitForPending()
        {
            Task[] all;
            lock (pending) { all = pending.ToArray(); pending.Clear(); }
            Task.WaitAll(all, TimeSpan.FromSeconds(30));
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? task.Result.error : null;
        public byte[] bytes => isDone ? task.Result.body : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromImage(bytes);
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary> Scenes are the host's registered builders (Host.RegisterScene). </summary>
    public static class SceneManager
    {
        /// <summary> Loads at the end of this frame. </summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestSceneAsync(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
