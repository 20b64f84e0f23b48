// Stand-in for UnityEngine.Debug and StackTraceUtility: the log goes to standard output, one line per entry.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// Context overloads drop the object; Unity links the entry to it.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            // Keeps one stack line; Unity logs the whole trace.
            string where = exception.StackTrace == null ? "" : " (" + exception.StackTrace.Split('\n')[0].Trim() + ")";
            Write("Error: ", exception.GetType().FullName + ": " + exception.Message + where);
        }

        static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }
}
