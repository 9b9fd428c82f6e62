/*
 * Marks every inventory item that is an encyclopedia entry as unlocked: first the items held at
 * Start, then each one added later through ItemAdded. Other items are ignored.
 */
using UnityEngine;

public class UnlockGenericInventoryEncyclopediaEntry : MonoBehaviour
{
  [SerializeField] private EncyclopediaPersistency persistency;
  [SerializeField] private Inventory inventory;

  private void Start()
  {
    foreach(var item in inventory.EquipablesInInventory)
    {
      OnItemAdded (item, false);
    }
    inventory.ItemAdded += OnItemAdded;
  }

  private void OnDestroy()
  {
    if (inventory != null)
    {
      inventory.ItemAdded -= OnItemAdded;
    }
  }

  void OnItemAdded (IEquipable item, bool sysAdd)
  {
    var entry = item as IEncyclopediaEntry;
    if (entry != null)
    {
      persistency.SetUnlockState(entry, true);
    }
  }
}
