// Unity engine stand-in: SystemInfo and QualitySettings, fixed device facts and settings kept and reported back (plain stand-in).
using System;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static bool supportsImageEffects => true;

        public static bool supportsRenderTextures => true;

        public static bool supportsInstancing => true;

        public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000000";

        public static string deviceName => Environment.MachineName;

        public static string deviceModel => "Desktop";

        public static DeviceType deviceType => DeviceType.Desktop;

        public static string operatingSystem => Environment.OSVersion.ToString();

        public static int processorCount => Environment.ProcessorCount;

        public static string processorType => "CPU";

        public static int systemMemorySize => 16384;

        public static int graphicsMemorySize => 2048;

        public static string graphicsDeviceName => "Null Device";

        public static int maxTextureSize => 16384;
    }

    public static partial class QualitySettings
    {
        private static int level = 2;

        public static string[] names { get; set; } = { "Low", "Medium", "High" };

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static int pixelLightCount { get; set; } = 4;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Math.Clamp(index, 0, Math.Max(0, names.Length - 1));
        }
    }
}
