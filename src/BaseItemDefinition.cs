/*
 * Defines one item as an asset: localized name, description and flavour text, icon, rarity-based
 * prices, a GUID and an optional upgrade item. The equipped and upgraded flags are runtime fields,
 * not serialized ones. Setting IsEquipped raises EquipStatusChanged, and if the item is upgraded,
 * the linked upgrade asset's IsEquipped is set to the same value, so effects listening on the
 * upgrade item switch too.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Equipable", menuName = "Equipment/Equipable Definition", order = 1)]
public class BaseItemDefinition : ScriptableObject, IEquipable, IScriptableObjectGUID, IMerchantSellable,
    IEquipUpgradable, IEncyclopediaEntry, IFlavourText
{
    [SerializeField] private string id;

    public string Id => id;

    [SerializeField] private string name;
    [SerializeField] private Sprite icon;

    [SerializeField] private string description;

    [SerializeField] private AbstractDescriptionProvider optionalDescriptionProvider;

    /// <summary>
    /// Returns empty when Loca reports no entry for the key.
    /// </summary>
    public string FlavourText => Loca.exists(flavourText) ? Loca.Get(flavourText) : string.Empty;

    public IEquipable Upgrade => upgrade;

    private bool _isEquipped;
    private bool _isUpgraded;
    [SerializeField] private BaseItemDefinition upgrade;
    [SerializeField] private string flavourText;
    /// <summary>
    /// Not a serialized field, so the value 50 is not stored in the asset.
    /// </summary>
    private int upgradeCost = 50;

    public int UpgradeCost
    {
        get => upgradeCost;
        set => upgradeCost = value;
    }

    public event Action<IEquipable> EquipStatusChanged;

    public Sprite Icon => icon;

    public string Name => Loca.Get(name);


    /// <summary>
    /// When a provider asset is assigned, it takes precedence over the localized description key.
    /// </summary>
    public string Description => optionalDescriptionProvider == null
        ? Loca.Get(description)
        : optionalDescriptionProvider.Description;

    public bool IsEquipped
    {
        get => _isEquipped;
        set
        {
            _isEquipped = value;
            // Raised before the upgrade is updated, so listeners on this item run first.
            EquipStatusChanged?.Invoke(this);

            // Only an upgraded item drives its upgrade: if it is upgraded, setting true equips the
            // upgrade and setting false unequips it.
            if (Upgrade != null && IsUpgraded)
            {
                Upgrade.IsEquipped = value;
            }
        }
    }

    public bool IsUpgraded
    {
        get => _isUpgraded;
        set
        {
            _isUpgraded = value;
            // Reaches the upgrade only when the item is already equipped, and then always with
            // true, since IsUpgraded must be true here.
            if (Upgrade != null && IsUpgraded && IsEquipped)
            {
                Upgrade.IsEquipped = value;
            }
        }
    }


    /// <summary>
    /// Prices are read from the rarity and converted to int by the cast.
    /// </summary>
    public int PriceToPurchase => (int) Rarity.BasePrice;
    public int ThreatPriceToPurchase => (int) Rarity.ThreatPrice;

    public int FoodPriceToPurchase => (int) Rarity.FoodPrice;
    [SerializeField][HideInInspector] private string guid;
    public string GUID => guid;

    public Rarity Rarity => rarity;

    [SerializeField] private Rarity rarity;

    /// <summary>
    /// Writes the hidden serialized field behind GUID, which has no setter of its own.
    /// </summary>
    public void __SetGUID(string guid)
    {
        this.guid = guid;
    }
}
