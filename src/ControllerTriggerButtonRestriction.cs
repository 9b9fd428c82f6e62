/*
 * Gates the trigger on a second button. With mustBePressed set, the trigger is blocked unless that
 * button is held; otherwise it is blocked while the button is held.
 */
using UnityEngine;

public class ControllerTriggerButtonRestriction : MonoBehaviour
{
    [SerializeField]
    private bool mustBePressed;

    [SerializeField]
    private RewiredButtonKey button;

    private AbstractControllerTrigger trigger;
    private InputInformation inputInformation;
    protected int buttonKeyCode;
    private bool ignoring;

    private void Start() {
        buttonKeyCode = RewiredActionIdHelper.ConvertToId(button);
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        trigger = GetComponent<AbstractControllerTrigger>();
    }

    private void Update() {
        bool pressed = inputInformation.GetButton(buttonKeyCode);
        bool wasIgnoring = ignoring;
        // Same as pressed != mustBePressed; for example, with mustBePressed false and the button
        // held this gives true, so the trigger ignores input.
        ignoring = !mustBePressed && pressed || mustBePressed && !pressed;
        if (ignoring != wasIgnoring) {
            if (ignoring) {
                trigger.IgnoreInputRequests.Add(this);
            } else {
                trigger.IgnoreInputRequests.Remove(this);
            }
        }
    }
}
