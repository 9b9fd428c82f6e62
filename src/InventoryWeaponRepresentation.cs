/*
 * Grid cell of the weapon inventory that shows a weapon or an empty slot and passes selection and
 * highlighting on to the parent WeaponInventoryPanel. ApplyWeapon fills the icon, rarity and
 * level, and Highlight also hands the weapon to the scene's WeaponScrapper. Both collaborators are
 * looked up once in Awake, so the cell must sit under a panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the weapon inventory grid: a weapon with rarity, level and broken state, or the
/// empty cell that unequips.
/// </summary>
public class InventoryWeaponRepresentation : AbstractSelectableIcon
{
    [SerializeField] private Image weaponImageField;
    [SerializeField] private Image rarityIconField;
    [SerializeField] private TextMeshProUGUI levelField;
    [SerializeField] private GameObject brokenObject;
    [SerializeField] private GameObject emptyObject;
    [SerializeField] private GameObject highlightObject;
    [SerializeField] private GameObject newObject;

    private WeaponInventoryPanel weaponInventoryPanel;
    private WeaponScrapper weaponScrapper;

    public InventoryWeapon Weapon { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        weaponInventoryPanel = GetComponentInParent<WeaponInventoryPanel>();
        weaponScrapper = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WeaponScrapper>();
    }

    public void ApplyWeapon(InventoryWeapon weapon)
    {
        Weapon = weapon;
        bool hasWeapon = weapon != null;

        weaponImageField.enabled = hasWeapon;
        rarityIconField.enabled = hasWeapon;
        levelField.gameObject.SetActive(hasWeapon);
        // The short-circuit keeps IsRepaired from being read on a null weapon; the broken marker
        // shows only for an unrepaired weapon.
        brokenObject.SetActive(hasWeapon && !weapon.IsRepaired);
        emptyObject.SetActive(!hasWeapon);

        // An empty cell stops here, so the previous sprite and level text stay assigned but
        // hidden.
        if (!hasWeapon)
        {
            return;
        }

        weaponImageField.sprite = weapon.Icon;
        // The image is resized to its sprite before RotateIfImageTooHigh is called on its
        // RectTransform.
        weaponImageField.SetNativeSize();
        weaponImageField.rectTransform.RotateIfImageTooHigh();

        Rarity rarity = weapon.BuildInformation.WeaponType.Rarity;
        rarityIconField.sprite = rarity.RarityIcon;
        rarityIconField.color = rarity.Color;

        // Levels are stored zero-based and shown one-based.
        levelField.text = "LVL " + (weapon.BuildInformation.Level + 1);
    }

    public void SetAsNew(bool isNew)
    {
        newObject.SetActive(isNew);
    }

    public override void Select()
    {
        weaponInventoryPanel.SelectItem(this);
    }

    public override void Highlight()
    {
        weaponInventoryPanel.HighlightItem(this);
        highlightObject.SetActive(true);
        // The scrapper receives the weapon here, which is null for the empty cell.
        weaponScrapper.SetItem(Weapon);
    }

    public override void Deselect()
    {
        // Deselecting hides the highlight but leaves the scrapper's item as it was.
        weaponInventoryPanel.DeselectItem();
        highlightObject.SetActive(false);
    }
}
