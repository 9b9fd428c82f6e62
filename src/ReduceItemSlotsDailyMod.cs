/*
 * Trims the base item slots to newAmount shortly after activation, and refreshes the slot panel
 * when one exists. Disable leaves the trimmed slots as they are.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Assets.Scripts.Daily;

public class ReduceItemSlotsDailyMod : AbstractDailyGameModifier
{
    [SerializeField] private int newAmount;
    [SerializeField] private BaseItemSlotManager slotManager;

    public override void ActivateModifier()
    {
        // delaying because BaseSlotsPanel gets inited after this apparently
        DOVirtual.DelayedCall(0.05f, () =>
        {
            slotManager.TrimSlots(newAmount);
            var panel = FindObjectOfType<BaseSlotsPanel>();
            // The panel may be missing from the scene; in that case the refresh is skipped.
            if (panel != null)
            {
                panel.Refresh();
            }
        }, false);
    }

    public override void DisableModifier()
    {
    }
}
