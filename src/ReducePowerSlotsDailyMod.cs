/*
 * Adds the configured item and power definitions to their blacklist filters on activation and
 * removes them on disable, so those arrays must not change between the two calls. The slot trim
 * goes through the SpecialPowerSlotManager singleton, followed by a panel update when a
 * SpecialPowerSlotsPanel exists. Disable does not restore the slot count.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Assets.Scripts.Daily;

public class ReducePowerSlotsDailyMod : AbstractDailyGameModifier
{
    [SerializeField] private int newAmount;
    
    [SerializeField] private BlackListFilter itemFilter;
    [SerializeField] private BaseItemDefinition[] itemsToBlacklist;

    [SerializeField] private BlackListFilter powersFilter;
    [SerializeField] private SpecialPowerDefinition[] powersToBlacklist;

    private SpecialPowerSlotManager slotManager;

    // limits the power slots to newAmount and blacklists the given items and powers
    public override void ActivateModifier()
    {
        itemFilter.Add(itemsToBlacklist);
        powersFilter.Add(powersToBlacklist);

        slotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
        slotManager.TrimSlots(newAmount);

        var panel = FindObjectOfType<SpecialPowerSlotsPanel>();
        if (panel != null)
        {
            panel.UpdatePowers();
        }
    }

    public override void DisableModifier()
    {
        // Removing the same arrays that were added pairs each Remove with its earlier Add.
        itemFilter.Remove(itemsToBlacklist);
        powersFilter.Remove(powersToBlacklist);
    }
}
