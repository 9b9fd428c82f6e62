// Unity engine stand-in: Screen, a 1920x1080 display whose size and mode the host sets (plain stand-in).
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
    }

    public static partial class Screen
    {
        private static int screenWidth = 1920;
        private static int screenHeight = 1080;

        static Screen()
        {
            EngineLoop.ResetHooks += ResetScreen;
        }

        private static void ResetScreen()
        {
            screenWidth = 1920;
            screenHeight = 1080;
            fullScreen = true;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        public static int width
        {
            get
            {
                return screenWidth;
            }
            set
            {
                screenWidth = Math.Max(1, value);
            }
        }

        public static int height
        {
            get
            {
                return screenHeight;
            }
            set
            {
                screenHeight = Math.Max(1, value);
            }
        }

        public static bool fullScreen { get; set; } = true;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
    }
}
