// Unity engine stand-in: Screen, a 1920x1080 display whose size the host sets (plain stand-in).
using System;

namespace UnityEngine
{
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
        }

        /// <summary>
        /// Unity's Screen.width and height have no setter, but here the host sets them, clamped to
        /// at least 1.
        /// </summary>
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
    }
}
