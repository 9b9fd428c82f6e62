// Unity engine stand-in: Cursor, its visibility, lock state and image kept and reported back (plain stand-in).
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static partial class Cursor
    {
        static Cursor()
        {
            EngineLoop.ResetHooks += () =>
            {
                visible = true;
                lockState = CursorLockMode.None;
                mode = CursorMode.Auto;
            };
        }

        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        public static CursorMode mode { get; private set; }

        /// <summary>
        /// Texture and hotspot are ignored here, unlike Unity; only the mode is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            mode = cursorMode;
        }
    }
}
