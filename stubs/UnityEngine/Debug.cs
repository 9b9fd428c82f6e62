// Unity engine stand-in: Debug, writing the log to standard output (working replacement).
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static bool isDebugBuild => true;

        public static event Action<string> Logged;

        private static void Write(string kind, object message)
        {
            string text = kind == null ? $"{message}" : $"{kind}: {message}";
            Console.WriteLine(text);
            Logged?.Invoke(text);
        }

        public static void Log(object message)
        {
            Write(null, message);
        }

        public static void Log(object message, Object context)
        {
            Write(null, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(null, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning", string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            EngineLoop.Errors.Add(exception);
            Write("Exception", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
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

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static void Break()
        {
        }
    }
}
