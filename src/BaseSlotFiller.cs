/*
 * Sets up the starting base slots. In Start it unlocks a configured number of slots and adds every
 * listed base item to the inventory as unequipped. It then equips randomly chosen free items into
 * the unlocked slots, in slot order, until either runs out, and finally refreshes the base slots
 * panel.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class BaseSlotFiller : MonoBehaviour
{
    [SerializeField] private Inventory baseItemInventory;
    [SerializeField] private BaseItemSlotManager baseItemSlotManager;
    [SerializeField] private BaseItemList itemsToSpawn;
    [SerializeField] private int startingUnlockedSlots = 3;

    [ReadOnly] public int slotsUnlocked;

    /// <summary>
    /// Editor button for unlocking one more slot by hand.
    /// </summary>
    [Button]
    public void UnlockASlot()
    {
        baseItemSlotManager.UnlockNextSlot();
    }

    private void Start()
    {
        for (int i = 0; i < startingUnlockedSlots; i++)
        {
            baseItemSlotManager.UnlockNextSlot();
        }

        foreach (BaseItemDefinition baseItemDefinition in itemsToSpawn.Objects<BaseItemDefinition>())
        {
            baseItemDefinition.IsEquipped = false;
            baseItemInventory.AddToInventory(baseItemDefinition, false);
        }
        
        
        var slots = baseItemSlotManager.Slots.Where(t => t.IsUnlocked).ToList();


        var items = baseItemInventory.EquipablesInInventory.Where(t => !t.IsEquipped).ToList();

        // Each pass fills the first remaining slot with a random item and removes both. For
        // example, 3 slots and 5 items leave 2 items unequipped.
        while (items.Count > 0 && slots.Count != 0)
        {
            var slot = slots[0];
            
            var item = items[Random.Range(0, items.Count)];

            slot.Equip(item as BaseItemDefinition);
            
            items.Remove(item);
            slots.Remove(slot);
        }

        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>().UpdateBaseItems();
    }
}
