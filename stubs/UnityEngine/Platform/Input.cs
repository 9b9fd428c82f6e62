// Unity engine stand-in: Input, a device whose keys, buttons, axes and pointer the host or a test sets; "Down"/"Up" states last one frame (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }

        public int tapCount { get; set; }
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
        private static string typed = "";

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
            typed = "";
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
            typed = "";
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

        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
        }

        public static void ReleaseKey(KeyCode key)
        {
            SetKey(key, false);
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

        public static void SetInputString(string text)
        {
            typed = text ?? "";
        }

        public static void SetTouches(params Touch[] touches)
        {
            touchList.Clear();
            touchList.AddRange(touches);
        }

        public static Vector3 mousePosition => pointer;

        public static Vector2 mouseScrollDelta => scroll;

        public static bool mousePresent => true;

        public static bool touchSupported => false;

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static string inputString => typed;

        public static bool anyKey => held.Count > 0 || heldButtons.Count > 0;

        public static bool anyKeyDown => pressed.Count > 0 || pressedButtons.Count > 0;

        public static int touchCount => touchList.Count;

        public static Touch[] touches => touchList.ToArray();

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        private static KeyCode Parse(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return KeyCode.None;
            }
            string n = name.Trim().ToLowerInvariant();
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "enter":
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (Enum.TryParse(name.Replace(" ", ""), true, out KeyCode code))
            {
                return code;
            }
            throw new ArgumentException($"Input Key named: {name} is unknown");
        }

        public static bool GetKey(string name)
        {
            return GetKey(Parse(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(Parse(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(Parse(name));
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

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

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        public static void ResetInputAxes()
        {
            axes.Clear();
            held.Clear();
            heldButtons.Clear();
        }
    }
}
