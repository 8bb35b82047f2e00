// Stand-in for Unity's Application: data folders set by the player (by default under the working directory),
// OpenURL printed as "open url: <address>", Quit ending the player, and the log event.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string persistent, data;

        public static string persistentDataPath
        {
            get { return persistent ?? (persistent = Folder("persistent")); }
            set { persistent = value; Directory.CreateDirectory(value); }
        }
        public static string dataPath
        {
            get { return data ?? (data = Folder("data")); }
            set { data = value; Directory.CreateDirectory(value); }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string temporaryCachePath { get { var p = persistentDataPath + "/cache"; Directory.CreateDirectory(p); return p; } }

        static string Folder(string name)
        {
            var p = Path.Combine(Environment.CurrentDirectory, "player-data", name).Replace('\\', '/');
            Directory.CreateDirectory(p);
            return p;
        }

        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Always false here, whereas Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "ElraNix";
        public static string companyName { get; set; } = "";
        public static string identifier { get { return "com.elranix.app"; } }
        public static string unityVersion { get { return "2017.4.0f1"; } }
        /// <summary>
        /// Fixed to ChineseSimplified here, whereas Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        /// <summary>
        /// Fixed to local-network reachability here, whereas Unity reports the device's current
        /// network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>True once Quit was called; the player stops.</summary>
        public static bool quitRequested { get; internal set; }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("open url: " + url);
            if (urlOpened != null) urlOpened(url);
        }
        /// <summary>Raised for every OpenURL, so the player and the tests can see what was opened.</summary>
        public static event Action<string> urlOpened;

        public static void Quit() { quitRequested = true; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h != null) h(condition, stackTrace, type);
        }

        internal static void Reset() { quitRequested = false; }

        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
    }
}
