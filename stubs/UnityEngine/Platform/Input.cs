// Unity engine stand-in: Input, a device whose keys, buttons, axes, wheel and pointer the host or a test sets; "Down"/"Up" states last one frame (plain stand-in).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly HashSet<string> heldButtons = new HashSet<string>();
        private static readonly HashSet<string> pressedButtons = new HashSet<string>();
        private static readonly HashSet<string> releasedButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly List<Touch> touchList = new List<Touch>();
        private static Vector3 pointer;
        private static Vector2 scroll;

        static Input()
        {
            EngineLoop.AddTicker(EndFrame, TickPhase.LateUpdate);
            EngineLoop.ResetHooks += ResetDevice;
        }

        private static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            pressedButtons.Clear();
            releasedButtons.Clear();
            scroll = Vector2.zero;
        }

        public static void ResetDevice()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            heldButtons.Clear();
            pressedButtons.Clear();
            releasedButtons.Clear();
            axes.Clear();
            touchList.Clear();
            pointer = Vector3.zero;
            scroll = Vector2.zero;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetButton(string buttonName, bool down)
        {
            if (down && heldButtons.Add(buttonName))
            {
                pressedButtons.Add(buttonName);
            }
            else if (!down && heldButtons.Remove(buttonName))
            {
                releasedButtons.Add(buttonName);
            }
        }

        public static void SetMousePosition(Vector3 position)
        {
            pointer = position;
        }

        public static void SetMouseScrollDelta(Vector2 delta)
        {
            scroll = delta;
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static Vector3 mousePosition => pointer;

        public static Vector2 mouseScrollDelta => scroll;

        public static bool anyKeyDown => pressed.Count > 0 || pressedButtons.Count > 0;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// A button name that was never set gives false here, and in GetButtonDown and GetButtonUp
        /// too, while Unity throws an ArgumentException for a name not set up in its input
        /// settings.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return heldButtons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return pressedButtons.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return releasedButtons.Contains(buttonName);
        }
    }
}
