using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remembers the items the player found and has not looked at yet, and shows its badge while there
/// are any.
/// </summary>
public class NewItemBadge : MonoBehaviour
{
    [SerializeField]
    private Inventory inventory;

    [SerializeField]
    private GameObject badge;

    private readonly List<IEquipable> newItems = new List<IEquipable>();
    private readonly HashSet<IEquipable> handedOut = new HashSet<IEquipable>();
    public List<IEquipable> NewItems => newItems;

    private void Awake()
    {
        if (inventory != null)
        {
            inventory.ItemAdded += OnItemAdded;
            inventory.ItemRemoved += RemoveItem;
        }
        UpdateBadge();
    }

    private void OnDestroy()
    {
        if (inventory != null)
        {
            inventory.ItemAdded -= OnItemAdded;
            inventory.ItemRemoved -= RemoveItem;
        }
    }

    private void OnItemAdded(IEquipable item, bool systemAdd)
    {
        // Items the game hands out by itself are not news to the player, nor when added again.
        if (systemAdd && item != null)
        {
            handedOut.Add(item);
        }
        if (systemAdd || item == null || newItems.Contains(item) || handedOut.Contains(item))
        {
            return;
        }
        newItems.Add(item);
        UpdateBadge();
    }

    public void RemoveItem(IEquipable item)
    {
        if (newItems.Remove(item))
        {
            UpdateBadge();
        }
    }

    private void UpdateBadge()
    {
        if (badge != null)
        {
            badge.SetActive(newItems.Count > 0);
        }
    }
}
