/*
 * Reports unavailable only when an active daily mode's current modifiers include dailyMod. A
 * missing controller, an inactive mode, or null information or modifier list all count as
 * available.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.Daily;

public class NotAvailableForDailyMod : AbstractAvailabilityChecker
{
    [SerializeField]
    private AbstractDailyGameModifier dailyMod;

    public override bool IsAvailable
    {
        get
        {
            DailyModeController instance = GameObjectSingleton<DailyModeController>.Instance;

            return instance == null || !instance.Active || instance.CurrentDailyModeInformation == null || instance.CurrentDailyModeInformation.DailyModifiers == null || !instance.CurrentDailyModeInformation.DailyModifiers.Contains(dailyMod);
        }
    }
}
