// PS.Debugging stand-in: a logger that keeps its messages for display and writes them to the log (working replacement).
using System.Collections.Generic;
using UnityEngine;

namespace PS.Debugging
{
    public static partial class ModalLogger
    {
        public static readonly List<string> Messages = new List<string>();

        static ModalLogger()
        {
            EngineLoop.ResetHooks += Messages.Clear;
        }

        public static void Log(string message)
        {
            Messages.Add(message);
            Debug.Log(message);
        }

        public static void LogError(string message)
        {
            Messages.Add(message);
            Debug.LogError(message);
        }
    }
}
