/*
 * Power loot that adds one special power to the inventory: the forced power if set, otherwise a
 * random one not yet owned.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class LootablePower : AbstractCurrencyLoot, ISurvivorLootBlock {
    [SerializeField] private SpecialPowerDefinition forcedPower;
    [SerializeField] private Inventory inventory;
    [SerializeField] private AbstractScriptableObjectList powerList;
    public bool IsBlockedForSurvivors => false;

    protected override void onEnable() {
        // Returns itself to the pool on enable when every power is already owned, so it never
        // appears with nothing to give.
        if (!queryAvailableEquips().Any()) GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
    }

    protected override void lootImpl() {
        var random = RunStateFactory.Instance.RandomPowerGenerator;
        // A forced power is granted even if already owned; only the random list excludes owned
        // powers.
        var equipablesInActiveInventory = forcedPower != null ? new IEquipable[] { forcedPower } : queryAvailableEquips().ToArray();
        var count = equipablesInActiveInventory.Length;
        if (count != 0) {
            var randomPower = equipablesInActiveInventory[random.Next(0, count)];
            inventory.AddToInventory(randomPower, false);
        } else
            Debug.LogError("WHY NO POWER WAS FOUND? ARE ALL AVAILABLE POWERS IN INVENTORY?");

        lootAnimation(true, null);
    }

    private System.Collections.Generic.IEnumerable<IEquipable> queryAvailableEquips() => powerList.Objects<SpecialPowerDefinition>().Except(inventory.EquipablesInInventory);
}
