using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 90f;
            Scenes.Register();
            SceneManager.LoadScene("Main Menu");
            Debug.Log($"Loaded scene '{SceneManager.GetActiveScene().name}'");
            EngineLoop.Run(1f);

            // A returning player who declines the tutorial starts a new run and plays its first day.
            GameObjectSingleton<TutorialManager>.Instance.SetTutorialAsSkipped();
            Scenes.ClickNewRun();
            Debug.Log($"Loaded scene '{SceneManager.GetActiveScene().name}'");
            Scenes.ClickStartWave();
            Scenes.UsePowerOnMap();
            Scenes.PlayLooting();
            Scenes.PlayMerchant();
            EngineLoop.Run(seconds * 0.8f);
            Scenes.ClickBackToTruck();
            EngineLoop.Run(seconds * 0.2f);
            Application.Quit();

            Debug.Log($"Ran {Time.frameCount} frames, {Time.time:F1} s of game time, {EngineLoop.Errors.Count} errors");
            return 0;
        }
    }
}
