// Stand-in of the engine (Unity): the log, written to the console from any thread.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_lock = new object();

        /// <summary>
        /// Unlike Unity, which logs to its Console and log file, this only prints one prefixed line
        /// to standard output.
        /// </summary>
        static void Write(string level, object message)
        {
            lock (s_lock)
            {
                Console.Out.WriteLine(level + message);
                Console.Out.Flush();
            }
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { LogError(e); }
    }
}
