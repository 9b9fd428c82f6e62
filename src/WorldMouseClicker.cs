using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns pointer presses into world positions: the mouse position for mouse and keyboard players,
/// the screen centre for controller players. Presses over UI are not passed on.
/// </summary>
public class WorldMouseClicker : MonoBehaviour
{
    [SerializeField] private Camera cam;

    private readonly int regroupButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);
    private readonly int lootButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseLooter);

    private InputInformation inputInformation;

    private Camera Cam
    {
        get
        {
            if (cam == null)
            {
                cam = Camera.main;
            }
            return cam;
        }
    }

    private InputInformation InputInfo
    {
        get
        {
            if (inputInformation == null)
            {
                inputInformation = GameObjectSingleton<InputInformation>.Instance;
            }
            return inputInformation;
        }
    }

    public static Vector3 ScreenCenterPosition(float z = 0f)
    {
        return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, z);
    }

    /// <summary>
    /// Screen position the player points at.
    /// </summary>
    public Vector3 GetPointerPosition()
    {
        if (InputInfo.UsingJoystick)
        {
            return ScreenCenterPosition();
        }
        return Input.mousePosition;
    }

    public bool IsMouseNotOverUI()
    {
        var eventSystem = EventSystem.current;
        if (eventSystem == null || InputInfo.UsingJoystick)
        {
            return true;
        }
        return !eventSystem.IsPointerOverGameObject();
    }

    /// <summary>
    /// World position on the map plane (z = 0) under a screen position.
    /// </summary>
    public Vector3 FindWorldPositionAtScreenTarget(Vector3 screenPosition)
    {
        var world = Cam.ScreenToWorldPoint(screenPosition);
        world.z = 0f;
        return world;
    }

    /// <summary>
    /// True in the frame the button of the input type is pressed with the pointer over the world.
    /// </summary>
    public bool TryGetWorldPosition(out Vector3 worldPosition, ClickerInputType inputType)
    {
        worldPosition = Vector3.zero;
        if (!WasPressed(inputType))
        {
            return false;
        }

        if (!IsMouseNotOverUI())
        {
            return false;
        }

        worldPosition = FindWorldPositionAtScreenTarget(GetPointerPosition());
        return true;
    }

    private bool WasPressed(ClickerInputType inputType)
    {
        switch (inputType)
        {
            case ClickerInputType.RegroupButton:
                return InputInfo.GetButtonDown(regroupButton);
            case ClickerInputType.LootButton:
                return InputInfo.GetButtonDown(lootButton);
            case ClickerInputType.Any:
                return InputInfo.GetButtonDown(regroupButton) || InputInfo.GetButtonDown(lootButton);
            default:
                return false;
        }
    }
}
