/*
 * Presses a sibling Button or switches on a sibling Toggle when its input fires. Input is ignored
 * while that Selectable is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerTriggeredButton : AbstractControllerTrigger
{
    private Selectable selectable;
    private Toggle toggle;
    private Button button;
    private bool ignoring;

    /// <summary>
    /// Expects a Selectable on the same object, since this is read every frame.
    /// </summary>
    protected override bool IgnoreInput => IgnoreInputRequests.Count > 0 || !selectable.interactable;

    protected override void Start()
    {
        base.Start();
        selectable = GetComponent<Selectable>();
        toggle = selectable as Toggle;
        button = selectable as Button;
    }

    public override void InvokeAction()
    {
        if (button != null)
        {
            button.onClick.Invoke();
            return;
        }

        // A Toggle is only ever switched on, never flipped off.
        if (toggle != null)
        {
            toggle.isOn = true;
        }
    }
}
