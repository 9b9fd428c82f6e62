// Unity engine stand-in: Debug, writing the log to standard output (working replacement).
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        private static void Write(string kind, object message)
        {
            string text = kind == null ? $"{message}" : $"{kind}: {message}";
            Console.WriteLine(text);
        }

        public static void Log(object message)
        {
            Write(null, message);
        }

        /// <summary>
        /// The context object is ignored here, unlike Unity, which ties the log entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(null, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        /// <summary>
        /// The context is ignored here too.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            EngineLoop.Errors.Add(exception);
            Write("Exception", exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assertion failed", "");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Assertion failed", message);
            }
        }
    }
}
