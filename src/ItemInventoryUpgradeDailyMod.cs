/*
 * Overrides RefreshPanel to refresh the scene's BaseSlotsPanel, which FindObjectOfType looks up
 * anew on each call.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Assets.Scripts.Daily;

public class ItemInventoryUpgradeDailyMod : AbstractUpgradeInventoryDailyMod
{
    protected override void RefreshPanel()
    {
        FindObjectOfType<BaseSlotsPanel>().Refresh();
    }
}
