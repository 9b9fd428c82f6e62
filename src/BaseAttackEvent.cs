/*
 * Enables the base-attack targets while this event runs. If the scene has no
 * BaseAttackUnitSpecifier, the event is never marked Active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Events/Base Attack Event")]
public class BaseAttackEvent : AbstractGameEvent
{
    private BaseAttackUnitSpecifier unitSpecifier;

    public override void StartEvent()
    {
        unitSpecifier = FindObjectOfType<BaseAttackUnitSpecifier>();
        if (!unitSpecifier)
            return;

        Active = true;
        unitSpecifier.Activate();
    }

    public override void CleanupEvent()
    {
        Active = false;
        unitSpecifier.Deactivate();
    }
}
