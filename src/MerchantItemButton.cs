/*
 * Drives one entry in the merchant list: ApplyObject fills the labels, colours and sprites from
 * the item it is given and shows the price beside the icon for the shop's current currency.
 * Select, Highlight and Deselect pass the button to the enclosing MerchantPanel, which does the
 * buying and the info bubbles. After a purchase, SetAsPurchased turns the entry into a sold state
 * and writes that back to the shared MerchantItem, so a button built later for the same item
 * starts out sold.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MerchantItemButton : AbstractSelectableIcon
{
    /// <summary>
    /// Found in Awake with GetComponentInParent, so the button must already sit beneath a
    /// MerchantPanel by then, or this stays null and every forwarded call fails.
    /// </summary>
    private MerchantPanel merchantPanel;

    /// <summary>
    /// Transform the panel's MissionPointer aims at while this entry is highlighted.
    /// </summary>
    public Transform pointingPivot;

    [SerializeField]
    private TextMeshProUGUI nameField;

    [SerializeField]
    private TextMeshProUGUI itemTypeField;

    [SerializeField]
    private Image backgroundField;

    [SerializeField]
    private Image itemBackgroundField;

    [SerializeField]
    private Image itemField;

    [SerializeField]
    private TextMeshProUGUI costField;

    [SerializeField]
    private GameObject costObject;

    [SerializeField]
    private TextMeshProUGUI threatCostField;

    [SerializeField]
    private GameObject threatCostObject;

    [SerializeField]
    private TextMeshProUGUI foodCostField;

    [SerializeField]
    private GameObject foodCostObject;

    [Header("Weapon")]
    [SerializeField]
    private Sprite weaponBackground;

    [SerializeField]
    private Color weaponBackgroundColor;

    [SerializeField]
    private Color weaponButtonBackgroundColor;

    [SerializeField]
    private Image weaponRarityIcon;

    [Header("Base Item")]
    [SerializeField]
    private Sprite baseItemBackground;

    [SerializeField]
    private Color baseItemBackgroundColor;

    [SerializeField]
    private Color baseItemButtonBackgroundColor;

    [Header("Power")]
    [SerializeField]
    private Sprite powerBackground;

    [SerializeField]
    private Color powerBackgroundColor;

    [SerializeField]
    private Color powerButtonBackgroundColor;

    [Header("Food")]
    [SerializeField]
    private Sprite foodIcon;

    [SerializeField]
    private Sprite foodBackground;

    [SerializeField]
    private Color foodBackgroundColor;

    [SerializeField]
    private Color foodButtonBackgroundColor;

    /// <summary>
    /// Quantity label; ApplyFood and ApplyTools both use it for their amount.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI foodMultipleField;

    [Header("Tools")]
    [SerializeField]
    private Sprite toolIcon;

    [SerializeField]
    private Sprite toolBackground;

    [SerializeField]
    private Color toolBackgroundColor;

    [SerializeField]
    private Color toolButtonBackgroundColor;

    [Header("Purchasing")]
    [SerializeField]
    private CanvasGroup soldOverlay;

    [SerializeField]
    private Image availableLight;

    [SerializeField]
    private Sprite soldLightSprite;

    [SerializeField]
    private float soldFadeDuration;

    /// <summary>
    /// Shared with the shop's stock list; SetAsPurchased writes its purchased flag back into it.
    /// </summary>
    public MerchantItem AssignedItem;

    /// <summary>
    /// Guard used by SetAsPurchased, and read by the panel to skip sold entries when it highlights
    /// or picks the first free one.
    /// </summary>
    public bool HasBeenPurchased { get; set; }

    protected override void Awake()
    {
        base.Awake();

        this.merchantPanel = this.GetComponentInParent<MerchantPanel>();
    }

    public override void Select()
    {
        this.merchantPanel.SelectItem(this);
    }

    public override void Highlight()
    {
        this.merchantPanel.HighlightItem(this);
    }

    public override void Deselect()
    {
        this.merchantPanel.DeselectItem();
    }

    /// <summary>
    /// The shown price comes from item.price. All three price labels are filled, but only the one
    /// matching MerchantShop.CurrencyType stays active; a currency other than Scrap, Threat or Food
    /// shows none. The type branches are separate checks, and each Apply method overwrites the same
    /// name, type, background and icon fields.
    /// </summary>
    public void ApplyObject(MerchantItem item)
    {
        this.AssignedItem = item;
        this.costField.text = item.price.ToString();
        this.foodCostField.text = item.price.ToString();
        // The Threat label passes the price through the localised "additional_number" format,
        // unlike the plain numbers for scrap and food.
        this.threatCostField.text = string.Format(Loca.Get("additional_number"), item.price);

        var shop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();

        this.costObject.SetActive(shop.CurrencyType == VendingMachine.CurrencyType.Scrap);
        this.threatCostObject.SetActive(shop.CurrencyType == VendingMachine.CurrencyType.Threat);
        this.foodCostObject.SetActive(shop.CurrencyType == VendingMachine.CurrencyType.Food);

        if (item.sellable is InventoryWeapon weapon)
        {
            this.ApplyWeapon(weapon);
        }

        if (item.sellable is BaseItemDefinition definition)
        {
            this.ApplyBaseItem(definition);
        }

        if (item.sellable is SpecialPowerDefinition power)
        {
            this.ApplyPower(power);
        }

        if (item.sellable is ShopItemsDefinition.FoodMerchantProxy food)
        {
            this.ApplyFood(food);
        }

        if (item.sellable is ShopItemsDefinition.ToolMerchantProxy tools)
        {
            this.ApplyTools(tools);
        }

        // The stock list can hold items already bought in an earlier visit; a new button is not
        // yet marked, so the guard inside SetAsPurchased lets this run.
        if (this.AssignedItem.purchased)
        {
            this.SetAsPurchased();
        }
    }

    /// <summary>
    /// Only weapons show the rarity icon, tinted with the rarity colour; every other Apply method
    /// hides it. The weapon sprite is set to native size before RotateIfImageTooHigh is applied to
    /// its rect.
    /// </summary>
    public void ApplyWeapon(InventoryWeapon weapon)
    {
        if (weapon == null) return;

        this.nameField.text = weapon.Name.ToUpper();
        this.itemTypeField.text = Loca.Get("interface/type_weapon").ToUpper();

        this.backgroundField.color = this.weaponButtonBackgroundColor;
        this.itemBackgroundField.color = this.weaponBackgroundColor;

        this.itemBackgroundField.sprite = this.weaponBackground;
        this.itemBackgroundField.SetNativeSize();

        this.itemField.sprite = weapon.Icon;
        this.itemField.SetNativeSize();
        this.itemField.rectTransform.RotateIfImageTooHigh();

        this.weaponRarityIcon.gameObject.SetActive(true);
        this.weaponRarityIcon.sprite = weapon.BuildInformation.WeaponType.Rarity.RarityIcon;
        this.weaponRarityIcon.color = weapon.BuildInformation.WeaponType.Rarity.Color;
    }

    public void ApplyBaseItem(BaseItemDefinition baseItem)
    {
        if (baseItem == null) return;

        this.nameField.text = baseItem.Name.ToUpper();
        this.itemTypeField.text = Loca.Get("interface/type_base_item").ToUpper();

        this.backgroundField.color = this.baseItemButtonBackgroundColor;
        this.itemBackgroundField.color = this.baseItemBackgroundColor;

        this.itemBackgroundField.sprite = this.baseItemBackground;
        this.itemBackgroundField.SetNativeSize();

        this.itemField.sprite = baseItem.Icon;
        this.itemField.SetNativeSize();

        this.weaponRarityIcon.gameObject.SetActive(false);
    }

    public void ApplyPower(SpecialPowerDefinition power)
    {
        if (power == null) return;

        this.nameField.text = power.Name.ToUpper();
        this.itemTypeField.text = Loca.Get("interface/type_special_power").ToUpper();

        this.backgroundField.color = this.powerButtonBackgroundColor;
        this.itemBackgroundField.color = this.powerBackgroundColor;

        this.itemBackgroundField.sprite = this.powerBackground;
        this.itemBackgroundField.SetNativeSize();

        this.itemField.sprite = power.Icon;
        this.itemField.SetNativeSize();

        this.weaponRarityIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Name and type come from static members of the proxy, so every food entry reads the same;
    /// only the amount differs, shown as "X" plus the amount, for example "X3".
    /// </summary>
    private void ApplyFood(ShopItemsDefinition.FoodMerchantProxy castedFood)
    {
        if (castedFood == null) return;

        this.nameField.text = ShopItemsDefinition.FoodMerchantProxy.Name.ToUpper();
        this.itemTypeField.text = ShopItemsDefinition.FoodMerchantProxy.TypeName.ToUpper();

        this.backgroundField.color = this.foodButtonBackgroundColor;
        this.itemBackgroundField.color = this.foodBackgroundColor;

        this.itemBackgroundField.sprite = this.foodBackground;
        this.itemBackgroundField.SetNativeSize();

        this.itemField.sprite = this.foodIcon;
        this.itemField.SetNativeSize();

        this.foodMultipleField.gameObject.SetActive(true);
        this.foodMultipleField.text = $"X{castedFood.amount}";

        this.weaponRarityIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirrors ApplyFood with the tool sprites and colours, and reuses foodMultipleField for the
    /// tool amount.
    /// </summary>
    private void ApplyTools(ShopItemsDefinition.ToolMerchantProxy castedTools)
    {
        if (castedTools == null) return;

        this.nameField.text = ShopItemsDefinition.ToolMerchantProxy.Name.ToUpper();
        this.itemTypeField.text = ShopItemsDefinition.ToolMerchantProxy.TypeName.ToUpper();

        this.backgroundField.color = this.toolButtonBackgroundColor;
        this.itemBackgroundField.color = this.toolBackgroundColor;

        this.itemBackgroundField.sprite = this.toolBackground;
        this.itemBackgroundField.SetNativeSize();

        this.itemField.sprite = this.toolIcon;
        this.itemField.SetNativeSize();

        this.foodMultipleField.gameObject.SetActive(true);
        this.foodMultipleField.text = $"X{castedTools.amount}";

        this.weaponRarityIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns at once once it has run, so repeated calls (single purchase, then the Threat sweep
    /// over every button) do no extra fade or state change.
    /// </summary>
    public void SetAsPurchased()
    {
        if (this.HasBeenPurchased) return;

        // Hiding the button itself keeps the sold entry from being clicked or selected again.
        this.MyButton.gameObject.SetActive(false);

        // SetUpdate(true) makes the fade ignore Unity's time scale, so it still plays while time
        // is scaled to zero. The overlay then blocks raycasts while staying non-interactable,
        // catching clicks on the entry.
        this.soldOverlay.DOFade(1f, this.soldFadeDuration).SetEase(Ease.InQuad).SetUpdate(true);
        this.soldOverlay.interactable = false;
        this.soldOverlay.blocksRaycasts = true;

        this.availableLight.sprite = this.soldLightSprite;

        this.AssignedItem.purchased = true;
        this.HasBeenPurchased = true;
    }
}
