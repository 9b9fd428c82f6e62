/*
 * Selects only the VendingMachine instances from the given progress lootables.
 */
using System.Linq;
using UnityEngine;

public class VendingMachineDefiner : AbstractProgressLootableDefiner
{
    public override ProgressLootable[] GetProgressLootables(ProgressLootable[] progressLootables)
    {
        return progressLootables.Where(t => t is VendingMachine).ToArray();
    }
}
