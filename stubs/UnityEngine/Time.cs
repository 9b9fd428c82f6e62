// Unity engine stand-in: the engine clock, advanced only by EngineLoop (working replacement).
using System;

namespace UnityEngine
{
    public static partial class Time
    {
        private static float scaledDelta;
        private static float unscaledDelta;

        /// <summary>
        /// Unity returns fixedTime from time inside FixedUpdate, but this stub always returns the
        /// frame clock.
        /// </summary>
        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>
        /// This is the summed frame deltas, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static float levelLoadTime;

        public static float deltaTime => EngineLoop.InFixedStep ? fixedDeltaTime : scaledDelta;

        public static float unscaledDeltaTime => unscaledDelta;

        public static float fixedTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            unscaledTime += dt;
            scaledDelta = Math.Min(dt, maximumDeltaTime) * timeScale;
            time += scaledDelta;
        }

        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > time + 1e-6f)
            {
                return false;
            }
            fixedTime += fixedDeltaTime;
            return true;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            fixedTime = 0f;
            scaledDelta = 0f;
            unscaledDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            levelLoadTime = 0f;
        }
    }
}
