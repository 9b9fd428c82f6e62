/*
 * Tracks which Rewired controller player 0 is using and gates button reads for the rest of the
 * game. Update polls the last active controller every frame, falling back to the keyboard, and on
 * a change sets cursor visibility and raises OnNewActiveController; joysticks seen when added, at
 * enable or on becoming active are stored in LastJoystick. GetButton, GetButtonDown and
 * GetButtonUp return false while a popup prompt or expanded teacher bubble is showing, unless told
 * to ignore them, and while a loading screen is visible.
 */
using UnityEngine;
using Rewired;
using System.Linq;

public class InputInformation : GameObjectSingleton<InputInformation>
{
    [SerializeField]
    private string lastControllerName;

    private Controller activeController;
    private Player player;

    private Popup popup;
    private TeacherBubble teacher;
    private Vector3 lastMousePos;
    private TransitionManager transitionManager;

    public event System.Action<Controller> OnNewActiveController;
    public event System.Action<Controller> OnJoystickUpdated;

    public Controller ActiveController => activeController;

    /// <summary>
    /// Reports Joystick when Rewired has no last active controller yet, so UsingJoystick is true at
    /// the start.
    /// </summary>
    public ControllerType LastActiveController => player.controllers.GetLastActiveController()?.type ?? Rewired.ControllerType.Joystick;
    public Controller LastJoystick;
    public bool UsingJoystick => LastActiveController == Rewired.ControllerType.Joystick;
    public bool UsingMouse => LastActiveController == Rewired.ControllerType.Mouse;
    public bool UsingKeyboard => LastActiveController == Rewired.ControllerType.Keyboard;

    public SwitchControllerAppletManager ControllerAppletManager;

    /// <summary>
    /// False until Update has found a TeacherBubble, so input is not blocked before then.
    /// </summary>
    private bool blockedByTeacherBubble
    {
        get
        {
            if (teacher == null)
            {
                return false;
            }
            return teacher.IsExpanded;
        }
    }


    private bool blockedByPopup
    {
        get
        {
            if (popup == null)
            {
                return false;
            }
            return popup.PromptIsVisible;
        }
    }

    void Start()
    {
        transitionManager = GameObjectSingleton<TransitionManager>.Instance;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        player = ReInput.players.GetPlayer(0);
        lastControllerName = "";
        player.controllers.ControllerAddedEvent += ControllerAdded;
        // Existing controllers are replayed in hardware name order, so among several joysticks the
        // one sorting last ends up as LastJoystick.
        foreach (var controller in player.controllers.Controllers.OrderBy(t => t.hardwareName).ToArray())
        {
            ControllerAdded(controller);
        }
        // Update calls CheckInUpdate without a null check, so this manager must exist before the
        // first Update.
        if (ControllerAppletManager == null)
        {
            ControllerAppletManager = new SwitchControllerAppletManager();
            ControllerAppletManager.Setup(player);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (player != null)
        {
            player.controllers.ControllerAddedEvent -= ControllerAdded;
        }

        ControllerAppletManager?.Cleanup();
    }

    private void ControllerAdded(ControllerAssignmentChangedEventArgs args)
    {
        ControllerAdded(args.controller);
    }

    private void ControllerAdded(Controller controller)
    {
        if (controller.type == Rewired.ControllerType.Joystick)
        {
            LastJoystick = controller;
            OnJoystickUpdated?.Invoke(LastJoystick);
        }
    }

    private void Update()
    {
        ControllerAppletManager.CheckInUpdate();
        // Popup and TeacherBubble are looked up every frame until each is found, then kept.
        if (popup == null)
        {
            popup = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<Popup>();
        }

        if (teacher == null)
        {
            teacher = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TeacherBubble>();
        }

        // Compares references with the previous frame; the keyboard fallback keeps
        // activeController non-null for the type checks below.
        Controller lastActiveController = activeController;
        activeController = player.controllers.GetLastActiveController();
        if (activeController == null)
        {
            activeController = player.controllers.Keyboard;
        }

        if (lastActiveController != activeController)
        {
            lastMousePos = Input.mousePosition;
            Cursor.visible = (activeController.type != ControllerType.Joystick);
            // Passing the new controller through ControllerAdded means a joystick that becomes
            // active also becomes LastJoystick and raises OnJoystickUpdated before
            // OnNewActiveController.
            ControllerAdded(activeController);
            OnNewActiveController?.Invoke(activeController);
        }
    }

    public bool GetButton(int buttonCode, bool ignorePrompt = false)
    {
        if (!ignorePrompt)
        {
            if (blockedByPopup || blockedByTeacherBubble)
            {
                return false;
            }
        }
        // The loading check applies even with ignorePrompt set.
        if (transitionManager.VisibleLoading)
        {
            return false;
        }
        return player.GetButton(buttonCode);
    }

    public bool GetButtonDown(int buttonCode, bool ignorePrompt = false)
    {
        if (!ignorePrompt)
        {
            if (blockedByPopup || blockedByTeacherBubble)
            {
                return false;
            }
        }
        if (transitionManager.VisibleLoading)
        {
            return false;
        }
        return player.GetButtonDown(buttonCode);
    }

    public bool GetButtonUp(int buttonCode, bool ignorePrompt = false)
    {
        if (!ignorePrompt)
        {
            if (blockedByPopup || blockedByTeacherBubble)
            {
                return false;
            }
        }
        if (transitionManager.VisibleLoading)
        {
            return false;
        }
        return player.GetButtonUp(buttonCode);
    }

    /// <summary>
    /// Unlike the other reads, this ignores popups, the teacher bubble and loading screens.
    /// </summary>
    public bool GetAnyDown()
    {
        return player.GetAnyButtonDown();
    }
}
