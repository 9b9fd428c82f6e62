using System.Linq;
using UnityEngine;

/// <summary>
/// Sells unequipped weapons from the weapon inventory for their sell value in parts: the
/// highlighted one, or all broken ones at once.
/// </summary>
public class WeaponScrapper : MonoBehaviour
{
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private WeaponInventoryPanel weaponInventoryPanel;

    private InventoryWeapon currentItem;

    /// <summary>
    /// Equipped weapons and weapons no longer in the inventory cannot be sold.
    /// </summary>
    public bool CanWeaponBeSold(InventoryWeapon weapon)
    {
        return weapon != null && !weapon.IsEquipped && weaponInventory.EquipablesInInventory.Contains(weapon);
    }

    public void SetItem(InventoryWeapon weapon)
    {
        currentItem = weapon;
    }

    public void ClearItem()
    {
        currentItem = null;
    }

    /// <summary>
    /// Sells the item set by the last highlight.
    /// </summary>
    public void ScrapItem()
    {
        if (!CanWeaponBeSold(currentItem))
        {
            return;
        }

        Scrap(currentItem);
        currentItem = null;
        RefreshPanel();
    }

    public void ScrapAllBrokenWeapons()
    {
        InventoryWeapon[] broken = weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>()
            .Where(w => !w.IsRepaired && CanWeaponBeSold(w)).ToArray();
        if (broken.Length == 0)
        {
            return;
        }

        foreach (InventoryWeapon weapon in broken)
        {
            Scrap(weapon);
        }

        currentItem = null;
        RefreshPanel();
    }

    private void Scrap(InventoryWeapon weapon)
    {
        int value = Mathf.RoundToInt(weapon.CurrentSellValue);
        weaponInventory.RemoveFromInventory(weapon);
        GameBalance.Instance.PartsBalance.AddAmount(value);
    }

    private void RefreshPanel()
    {
        if (weaponInventoryPanel != null && weaponInventoryPanel.IsExpanded)
        {
            weaponInventoryPanel.RefreshInventory();
        }
    }
}
