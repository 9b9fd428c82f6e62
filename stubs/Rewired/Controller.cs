// Rewired stand-in: Controller, Joystick, Keyboard, Mouse and the controller event arguments; state set by the host or a test (plain stand-in).
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public partial class Controller
    {
        internal readonly InputStates buttons = new InputStates();

        protected Controller(int id, ControllerType type, string name, string hardwareName)
        {
            this.id = id;
            this.type = type;
            this.name = name;
            this.hardwareName = hardwareName ?? name;
        }

        public int id { get; }

        public ControllerType type { get; }

        public string name { get; set; }

        public string hardwareName { get; set; }

        public string tag { get; set; } = "";

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Button state here comes only from SetButton below, unlike Rewired, whose controllers
        /// report the device's own buttons, so until SetButton is called every button reads as not
        /// pressed.
        /// </summary>
        public bool GetButton(int index)
        {
            return buttons.Value("#" + index) > 0f;
        }

        public bool GetButtonDown(int index)
        {
            return buttons.Down("#" + index);
        }

        public bool GetButtonUp(int index)
        {
            return buttons.Up("#" + index);
        }

        public bool GetAnyButtonDown()
        {
            return buttons.AnyDown();
        }

        // Host/test side: presses or releases one of this controller's buttons and makes it the last active controller.
        public void SetButton(int index, bool pressed)
        {
            buttons.Set("#" + index, pressed ? 1f : 0f);
            ReInput.controllers.SetLastActiveController(this);
        }

        public override string ToString()
        {
            return $"{type} {name} ({id})";
        }
    }

    public partial class Joystick : Controller
    {
        public Joystick(int id, string name, string hardwareName = null) : base(id, ControllerType.Joystick, name, hardwareName)
        {
        }
    }

    public partial class Keyboard : Controller
    {
        public Keyboard() : base(0, ControllerType.Keyboard, "Keyboard", "Keyboard")
        {
        }
    }

    public partial class Mouse : Controller
    {
        public Mouse() : base(0, ControllerType.Mouse, "Mouse", "Mouse")
        {
        }

        public Vector2 screenPosition { get; set; }
    }

    public partial class ControllerAssignmentChangedEventArgs : System.EventArgs
    {
        public ControllerAssignmentChangedEventArgs(Player player, Controller controller, bool state)
        {
            this.player = player;
            this.controller = controller;
            this.state = state;
        }

        public Player player { get; }

        public Controller controller { get; }

        public bool state { get; }
    }
}
