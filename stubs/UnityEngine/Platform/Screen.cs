// Unity engine stand-in: Screen, a 1920x1080 display whose size and mode the host sets (plain stand-in).
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public partial struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return $"{width} x {height} @ {refreshRate}Hz";
        }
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

        public static float dpi { get; set; } = 96f;

        public static bool fullScreen { get; set; } = true;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int sleepTimeout { get; set; } = -2;

        public static Rect safeArea => new Rect(0f, 0f, screenWidth, screenHeight);

        public static Resolution currentResolution => new Resolution { width = screenWidth, height = screenHeight, refreshRate = 60 };

        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
            new Resolution { width = 3840, height = 2160, refreshRate = 60 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
            fullScreen = fullscreenMode != FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreenMode);
        }
    }
}
