/*
 * Rare-item loot that adds one random equipable to the inventory, drawn from the forced items when
 * any are set, otherwise from the base list, excluding items already owned.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class DropableRareItem : AbstractCurrencyLoot, ISurvivorLootBlock {
    [SerializeField] private AbstractScriptableObjectList baseEquipables;

    [SerializeField] private Inventory inventory;
    [SerializeField] private BaseItemDefinition[] forcedItems;
    public BaseItemDefinition[] ForcedItems => forcedItems;

    #region ISurvivorLootBlock
    public bool IsBlockedForSurvivors => false;
    #endregion

    #region Implementation

    protected override void lootImpl() {
        var rng = RunStateFactory.Instance.RandomItemGenerator;
        IEquipable[] candidates = forcedItems.Length != 0 ? forcedItems : baseEquipables.Objects<BaseItemDefinition>();
        // Already-owned items are removed, so when all are owned nothing is added but the loot
        // animation still plays.
        candidates = candidates.Except(inventory.EquipablesInInventory).ToArray();
        var length = candidates.Length;
        if (length != 0) {
            IEquipable eqToSpawn = candidates[rng.Next(0, length)];
            inventory.AddToInventory(eqToSpawn, false);
        }

        lootAnimation(true, null);
    }
    #endregion
}
