/*
 * Binds the generic slot persistence to base items. It saves under the itemInventory and itemSlots
 * keys and uses the assigned BaseItemSlotManager.
 */
using UnityEngine;

public class
    BaseItemInventoryPersistency : GenericSlotPersistency<BaseItemSlot, BaseItemDefinition>
{
    [SerializeField] private BaseItemSlotManager baseItemSlotManager;

    protected override string inventorySaveKey => "itemInventory";

    protected override string slotsSaveKey => "itemSlots";

    protected override void ResolveSlotManager()
    {
        slotManager = baseItemSlotManager;
    }
}
