/*
 * Overrides RefreshPanel to make the scene's SpecialPowerSlotsPanel, looked up anew on each call,
 * update its powers.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Assets.Scripts.Daily;

public class PowerInventoryUpgradeDailyMod : AbstractUpgradeInventoryDailyMod
{
    protected override void RefreshPanel()
    {
        FindObjectOfType<SpecialPowerSlotsPanel>().UpdatePowers();
    }
}
