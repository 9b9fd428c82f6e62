using UnityEngine;

/// <summary>
/// Repairs broken weapons from the weapon inventory for their repair cost in parts.
/// </summary>
public class WeaponRepairer : MonoBehaviour
{
    [SerializeField] private WeaponInventoryPanel weaponInventoryPanel;

    /// <summary>
    /// Does nothing for a missing or already repaired weapon, or when the parts do not suffice.
    /// </summary>
    public void RepairWeapon(InventoryWeaponRepresentation representation)
    {
        InventoryWeapon weapon = representation != null ? representation.Weapon : null;
        if (weapon == null || weapon.IsRepaired)
        {
            return;
        }

        GameBalance.GameEconomyAmount cost = CostFor(weapon);
        if (!GameBalance.Instance.SufficientFunds(cost))
        {
            return;
        }

        GameBalance.Instance.ReduceAmount(cost);
        weapon.Repair(false);
        representation.ApplyWeapon(weapon);

        if (weaponInventoryPanel != null && weaponInventoryPanel.IsExpanded)
        {
            weaponInventoryPanel.RefreshInventory();
        }
    }

    private static GameBalance.GameEconomyAmount CostFor(InventoryWeapon weapon)
    {
        return new GameBalance.GameEconomyAmount { Parts = Mathf.RoundToInt(weapon.RepairCost) };
    }
}
