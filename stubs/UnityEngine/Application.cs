// Unity engine stand-in: Application; its data folder comes from GAME_DATA_DIR (working replacement).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }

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

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static bool isFocused => true;

        public static bool isMobilePlatform => false;

        public static bool isConsolePlatform => false;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static string companyName { get; set; } = "";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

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

        public static string dataPath => AppContext.BaseDirectory;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string temporaryCachePath => Path.GetTempPath();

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

        public static void Quit(int exitCode)
        {
            Quit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log($"OpenURL: {url}");
        }
    }
}
