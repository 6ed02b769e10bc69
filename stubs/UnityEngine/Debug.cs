// Stand-in for UnityEngine.Debug (Unity engine): logging to stdout and Application.logMessageReceived.
using System;

namespace UnityEngine {
    public static class Debug {
        static readonly object gate = new object();

        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message) {
            string text = message == null ? "Null" : message.ToString();
            lock (gate) {
                Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            }
            // The trace handed on is the exception's own text for exceptions and empty for other
            // types, whereas Unity supplies a captured stack trace.
            Application.Raise(text, type == LogType.Exception ? text : "", type);
        }
    }
}
