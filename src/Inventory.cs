using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset-backed set of equipables, shared by anything referencing the same asset, with add and
/// remove events.
/// </summary>
[CreateAssetMenu(menuName = "RA/Inventory")]
public class Inventory : ScriptableObject
{
    private readonly HashSet<IEquipable> inventoryItems = new HashSet<IEquipable>();

    public event System.Action<IEquipable, bool> ItemAdded;

    public event System.Action<IEquipable> ItemRemoved;

    /// <summary>
    /// Set the boolean up pass to whether the pickup is via system or by user choice
    /// </summary>
    /// <param name="equipable"></param>
    /// <param name="systemAdd"></param>
    public void AddToInventory(IEquipable equipable, bool systemAdd = false)
    {
        // Adding an item already held leaves the set unchanged, but ItemAdded still fires again.
        inventoryItems.Add(equipable);
        ItemAdded?.Invoke(equipable, systemAdd);
    }

    public void RemoveFromInventory(IEquipable equipable)
    {
        inventoryItems.Remove(equipable);
        ItemRemoved?.Invoke(equipable);
    }

    public IEnumerable<IEquipable> EquipablesInInventory => inventoryItems;

    /// <summary>
    /// Clear raises no ItemRemoved events, so listeners keep any state tied to cleared items.
    /// </summary>
    public void Clear()
    {
        inventoryItems.Clear();
    }
}
