using UnityEngine;
using Rewired;

/// <summary>
/// Shows this object only while a joystick is the last active controller; reverse shows it only for
/// other devices.
/// </summary>
public class HideIfNotUsingController : MonoBehaviour
{
    [SerializeField]
    private bool reverse = false;
    private InputInformation inputInformation;

    void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        inputInformation.OnNewActiveController += OnNewActiveController;
        // Sets the initial state from the device InputInformation has settled on, else from the last
        // active device, which counts as a joystick when none has been used yet.
        ControllerTypeUpdated(inputInformation.ActiveController?.type ?? inputInformation.LastActiveController);
    }

    private void OnDestroy()
    {
        // Guards against Start never having run, which leaves inputInformation unset.
        if (inputInformation != null)
        {
            inputInformation.OnNewActiveController -= OnNewActiveController;
        }
    }

    private void OnNewActiveController(Rewired.Controller controller)
    {
        ControllerTypeUpdated(controller.type);
    }

    private void ControllerTypeUpdated(Rewired.ControllerType controllerType)
    {
        gameObject.SetActive((!reverse && controllerType == ControllerType.Joystick) || (reverse && controllerType != ControllerType.Joystick));
    }
}
