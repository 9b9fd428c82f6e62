/*
 * Run modifier that, each time the LootableHouseSpawner finishes spawning, scales the search time
 * of the active lootable houses that have no SpecialBuilding component.
 */
using System.Linq;
using UnityEngine;

public sealed class HouseModifier : AbstractRunModifier
{
    private LootableHouseSpawner spawner;

    [SerializeField]
    float searchTimeModifier;

    public override void ActivateModifier()
    {
        spawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootableHouseSpawner>();
        spawner.FinishedSpawning += ChangeHouses;
    }

    private void ChangeHouses()
    {
        var all = Object.FindObjectsOfType<LootableHouse>().Where(t => t.GetComponent<SpecialBuilding>() == null);
        foreach (var lootableHouse in all)
        {
            // Multiplies in place, so 10 s with factor 0.5 becomes 5 s. Houses still present on a
            // later spawn event are scaled again.
            lootableHouse.TimeNeeded *= searchTimeModifier;
        }
    }

    public override void DisableModifier()
    {
        spawner.FinishedSpawning -= ChangeHouses;
    }
}
