/// <summary>
/// Fires the action only on button release, whatever the onRelease setting is.
/// </summary>
public class ControllerReleaseTriggeredAction : ControllerTriggeredAction
{
    protected override void CheckInput() {
        if (inputInformation.GetButtonUp(buttonKeyCode)) {
            InvokeAction();
        }
    }
}
