/*
 * Shows one found equipable's icon. The IEquipable overload checks the runtime type and passes
 * weapons, base items and special powers to their own overloads; any other type changes nothing.
 * Each overload starts with ApplyEquippable, which hides the rarity badge and sets the icon at
 * native size. Weapons then add a rarity badge, and powers swap the mask sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class DaySummaryFoundItem : MonoBehaviour
{
    [SerializeField]
    private Image imageField;
    [SerializeField]
    private Image maskField;

    [Header("Weapon")]
    [SerializeField]
    private Image weaponRarity;

    [Header("Item and Power")]
    [SerializeField]
    private Sprite powerMaskImage;

    private void ApplyEquippable(IEquipable equipable)
    {
        weaponRarity.gameObject.SetActive(false);

        imageField.sprite = equipable.Icon;
        imageField.SetNativeSize();
    }

    public void ApplyItem(IEquipable equipable)
    {
        // Types are checked in order, and the first match is handled before returning.
        if(equipable is InventoryWeapon w)
        {
            ApplyItem(w);
            return;
        }
        if(equipable is BaseItemDefinition i)
        {
            ApplyItem(i);
            return;
        }
        if(equipable is SpecialPowerDefinition p)
        {
            ApplyItem(p);
            return;
        }
    }

    public void ApplyItem(InventoryWeapon weapon)
    {
        ApplyEquippable(weapon);

        // The rotation check runs after SetNativeSize, so it sees the sprite's real proportions.
        imageField.rectTransform.RotateIfImageTooHigh();

        weaponRarity.gameObject.SetActive(true);
        weaponRarity.sprite = weapon.BuildInformation.WeaponType.Rarity.RarityIcon;
        weaponRarity.color = weapon.BuildInformation.WeaponType.Rarity.Color;
    }

    public void ApplyItem(BaseItemDefinition baseItem)
    {
        ApplyEquippable(baseItem);
    }

    public void ApplyItem(SpecialPowerDefinition power)
    {
        ApplyEquippable(power);
        maskField.sprite = powerMaskImage;
    }
}
