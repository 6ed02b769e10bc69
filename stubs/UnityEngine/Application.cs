// Stand-in for UnityEngine.Application (Unity engine): host settings, quit request, log event, internet reachability.
using System;
using System.IO;

namespace UnityEngine {
    public enum LogType {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string dataPath;

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath {
            get {
                if (dataPath == null) {
                    dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always NotReachable here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>
        /// Only sets a flag for the host to read; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { EngineLoop.QuitRequested = true; }

        internal static void Raise(string condition, string stackTrace, LogType type) {
            LogCallback handler = logMessageReceived;
            if (handler != null) {
                handler(condition, stackTrace, type);
            }
        }
    }
}
