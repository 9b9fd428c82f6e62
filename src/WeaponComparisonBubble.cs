/*
 * A bubble that shows an inventory weapon through the PopupWeaponDisplay component on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponComparisonBubble : AbstractInfoBubble
{
    InventoryWeapon cachedWeapon;
    PopupWeaponDisplay weaponDisplay;

    protected override void Awake()
    {
        base.Awake();
        weaponDisplay = GetComponent<PopupWeaponDisplay>();
    }

    public void SetCachedInformation(InventoryWeapon weapon) {
        cachedWeapon = weapon;
    }

    public override void ApplyCachedInformation()
    {
        // The display is given the cached weapon and null for its second argument.
        weaponDisplay.ApplyWeapon(cachedWeapon, null);
    }
}
