// Stand-in for the Unity engine (UnityEngine.Debug, LogType): logs to the console and raises Debug.OnLog.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert = 1, which this stub lacks.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Extra (not Unity): every logged line, so tests can read them.
        public static event Action<LogType, string> OnLog;

        static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Error ? "Error: " : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "";
            Console.Out.WriteLine(prefix + text);
            OnLog?.Invoke(type, text);
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        /// <summary>
        /// The context object is dropped here and in the other context overloads; Unity attaches it
        /// to the log entry so the editor can highlight that object.
        /// </summary>
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception.ToString());
    }
}
