// Stand-in for the Unity engine (UnityEngine.Debug, LogType): plain, runs the game's code headless.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Has no Assert member, so Warning, Log and Exception sit one lower than in Unity's LogType.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string prefix, string message, string stackTrace = "")
        {
            Console.WriteLine(prefix + message);
            Application.CallLogCallback(message, stackTrace, type);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, "", Text(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", Text(message)); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", Text(message)); }

        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? "", at = trace.Split('\n')[0].Trim();
            Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message + (at.Length > 0 ? " (" + at + ")" : ""), trace);
        }
    }
}
