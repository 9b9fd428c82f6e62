/*
 * Prices the next base-item slot from the number of slots already unlocked.
 */
using System.Linq;
using UnityEngine;

public class BaseItemSlotManager : GenericSlotManager<BaseItemSlot, BaseItemDefinition>
{
    public override int NextSlotCost
    {
        get
        {
            var numUnlockedSlots = Slots.Count(s => s.IsUnlocked);
            // Rounded to tens. With 3 unlocked: 3*40*1.05^3 ≈ 138.9, divided by 10 is 13.9, which
            // rounds to 14, giving 140.
            return Mathf.RoundToInt(numUnlockedSlots * 40 * Mathf.Pow(1.05f, numUnlockedSlots)/10f)*10;
        }
    }
}
