/*
 * Fires a UnityEvent configured in the Inspector whenever the base trigger detects its button.
 */
using UnityEngine;
using UnityEngine.Events;

public class ControllerTriggeredAction : AbstractControllerTrigger {

    [SerializeField]
    private UnityEvent action;

    public override void InvokeAction() {
        if (action != null) {
            action.Invoke();
        }
    }
}
