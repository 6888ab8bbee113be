// Stand-in for Unity's Debug: the log goes to stderr only when the environment variable UNITY_LOG is 1.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        static void Write(string kind, object message)
        {
            if (Environment.GetEnvironmentVariable("UNITY_LOG") != "1") return;
            Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
        public static void Assert(bool condition, string message) { if (!condition) Write("Assertion failed: ", message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write("Assertion failed: ", string.Format(format, args)); }
        /// <summary>
        /// Draws nothing here, while Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// Does nothing here, unlike Unity, which pauses the Editor.
        /// </summary>
        public static void Break() { }
    }
}
