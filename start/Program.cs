using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 && float.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) ? s : 5f;
            Scenes.Register();
            SceneManager.LoadScene("Main Menu");
            Debug.Log($"Loaded scene '{SceneManager.GetActiveScene().name}'");
            EngineLoop.Run(seconds);
            Debug.Log($"Ran {Time.frameCount} frames, {Time.time:F1} s of game time");
            return 0;
        }
    }
}
