/*
 * Keeps only GenericLootableMachine entries from the given array, preserving their order in a new
 * array.
 */
using System.Linq;
using UnityEngine;

public class MachineDefiner : AbstractProgressLootableDefiner
{
    public override ProgressLootable[] GetProgressLootables(ProgressLootable[] progressLootables)
    {
        return progressLootables.Where(t => t is GenericLootableMachine).ToArray();
    }
}
