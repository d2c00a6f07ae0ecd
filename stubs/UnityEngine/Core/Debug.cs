// Stand-in for the engine's log (UnityEngine.Debug, UnityEngine.LogType): writes to the console and to EngineHost.LogMessage.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    /// <summary>Logging. Every message goes to the console and to <see cref="EngineHost.LogMessage"/>.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (EngineHost.WriteLogToConsole)
            {
                Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            }
            EngineHost.RaiseLog(type, text);
        }
    }
}
