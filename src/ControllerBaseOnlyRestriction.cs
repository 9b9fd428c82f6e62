/*
 * Blocks the trigger on the same object unless the truck is in base and the GUI is in its Base
 * state. The check runs every frame, and IgnoreInputRequests is changed only when the result
 * flips.
 */
using UnityEngine;

public class ControllerBaseOnlyRestriction : MonoBehaviour
{
    private AbstractControllerTrigger trigger;
    private StartButton startButton;
    private GUIStateManager guiStateManager;
    private bool ignoring;

    private void Start() {
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        trigger = GetComponent<AbstractControllerTrigger>();
        startButton = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<StartButton>();
    }

    private void Update() {
        // Without a StartButton the check is skipped, so this component never blocks the trigger.
        if (startButton == null) {
            return;
        }
        
        bool wasIgnoring = ignoring;
        ignoring = !startButton.TruckIsInBase || guiStateManager.CurrentState != GUIState.Base;
        if (ignoring != wasIgnoring) {
            if (ignoring) {
                trigger.IgnoreInputRequests.Add(this);
            } else {
                trigger.IgnoreInputRequests.Remove(this);
            }
        }
    }
}
