// Stand-in for UnityEngine (the Unity engine, not available here): Application. The paths and names are settings that the host sets.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Nothing in this class raises lowMemory, so handlers never run in this stub; Unity raises
        /// it when the device runs low on memory.
        /// </summary>
        public static event LowMemoryCallback lowMemory;

        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();

        private static string s_PersistentDataPath;

        // Unity makes the folder; so does the stand-in when the path is set.
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? (persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent")); }
            set
            {
                s_PersistentDataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");

        public static string productName { get; set; } = "Program";

        public static string version { get; set; } = "1.0";

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            // A fixed value here; Unity reports the device's actual connection, including
            // NotReachable.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return true;
        }

        // Authorization is always given here, so the request is done on the next frame.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return new UserAuthorizationRequest();
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it in the system browser or handler.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }

    internal class UserAuthorizationRequest : AsyncOperation
    {
    }
}
