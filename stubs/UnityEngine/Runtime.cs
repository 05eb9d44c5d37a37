// Stand-in of the Unity engine (not the engine): time, logging, application, screen and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Equals the sum of the frame steps passed to Time.Advance, not wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// Never resets on scene load in this stub, unlike Unity, so it always equals time.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged, in order; a host or test may read or clear it.</summary>
        public static readonly List<string> Messages = new List<string>();
        /// <summary>The errors among them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool isDebugBuild => true;

        static void Write(LogType type, string message)
        {
            Messages.Add(message);
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
            if (type != LogType.Log) Console.Error.WriteLine("[" + type + "] " + message);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString());
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString());
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString()); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WindowsPlayer, OSXPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, LinuxEditor }

    public enum SystemLanguage { English, Dutch, German, French, Spanish, Italian, Portuguese, Russian, Japanese, Chinese, Korean, Arabic, Turkish, Polish, Swedish, Unknown }

    public enum KeyCode { Escape }

    /// <summary>The keys pressed: a host or test presses one, and it is down during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) => Down.Add(key);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        internal static void EndFrame() => Down.Clear();
    }

    public static class Application
    {
        /// <summary>The data folder: UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "IslandGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath => persistentDataPath;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>The running platform: LinuxPlayer unless a test sets another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static string version => "2.2.3";
        public static string identifier => "island.game";
        public static string productName => "Island Game";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Always NotReachable in this stub, whatever the real network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;

        /// <summary>Set when the game asks to quit; the host ends on it.</summary>
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Only sets the flag, whereas Unity ends the player.
        /// </summary>
        public static void Quit() => QuitRequested = true;
        /// <summary>
        /// Records the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene _active = new Scene { name = "First" };

        /// <summary>Scenes requested by the game, in order; the host builds each one.</summary>
        public static readonly List<string> Requested = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Only records the name and ignores the mode, whereas Unity loads the scene itself;
            // here the scene is built later through Activate.
            Requested.Add(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        /// <summary>Called by the host: ends the objects of the old scene (all but those kept on load) and makes the new one active.</summary>
        public static void Activate(string sceneName)
        {
            foreach (var go in GameObject.All.ToArray())
                if (go.transform.parent == null && !go.dontDestroyOnLoad) Object.DestroyImmediate(go);
            // buildIndex here is the count of requests so far, not the scene's position in the
            // build settings as in Unity.
            _active = new Scene { name = sceneName, buildIndex = Requested.Count };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            Requested.Clear();
            _active = new Scene { name = "First" };
        }
    }
}
