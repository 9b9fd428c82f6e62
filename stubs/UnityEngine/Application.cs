// Unity engine stand-in: Application; its data folder comes from GAME_DATA_DIR (working replacement).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static partial class Application
    {
        private static string dataDir;

        /// <summary>
        /// Fixed here, unlike Unity, which reports the real play and editor state.
        /// </summary>
        public static bool isPlaying => true;

        public static bool isEditor => false;

        /// <summary>
        /// These are settable here with fixed defaults; Unity makes them read-only.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string version { get; set; } = "1.0";

        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dataDir))
                    {
                        dataDir = Path.Combine(Path.GetTempPath(), "game-data");
                    }
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
        }

        public static void SetDataPath(string path)
        {
            dataDir = path;
            Directory.CreateDirectory(path);
        }

        public static void Quit()
        {
            EngineLoop.SendToAll("OnApplicationQuit");
            quitting?.Invoke();
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// The exit code is ignored, while Unity hands it to the process.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Quit();
        }
    }
}
