// Stand-in for the Unity engine's Debug, Logger, LogType and StackTraceUtility: messages go to the console.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Log goes to standard output, other types to standard error with their type; each is then
    /// passed to Application.RaiseLog, except ones logged during it.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public partial class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static readonly object s_lock = new object();
        [ThreadStatic] static bool s_inLog;

        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_lock)
            {
                var w = type == LogType.Log ? Console.Out : Console.Error;
                w.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            }
            if (s_inLog) return;
            s_inLog = true;
            try { Application.RaiseLog(text, type == LogType.Exception ? (message as Exception)?.StackTrace ?? "" : "", type); }
            finally { s_inLog = false; }
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
    }

    public partial class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }
    }
}
