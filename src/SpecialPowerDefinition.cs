/*
 * Asset that defines a special power: its localized texts, icon, rarity prices, upgrade link,
 * equip state and token count. Tokens live in an EnergyType chosen with SetEnergyToUse; without
 * one the count reads 0 and writes are ignored. Equip and upgrade state pass on to the linked
 * upgrade asset, so an upgraded power is equipped together with its upgrade.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Persistent Tokens")]
public class SpecialPowerDefinition : ScriptableObject, IUsageToken, IEquipable, IMerchantSellable,
    IEquipUpgradable, IEncyclopediaEntry, IFlavourText, IScriptableObjectGUID
{
    [SerializeField]
    private Sprite _icon;

    private bool _isEquipped;
    [SerializeField]
    private string _name;

    private EnergyType currentlyUsedEnergy;

    [SerializeField]
    private string description;

    [SerializeField]
    private AbstractDescriptionProvider optionalDescriptionProvider;

    [SerializeField]
    private string id;

    [SerializeField]
    private string flavourText;

    public string Id => id;
    /// <summary>
    /// Empty when the key has no localization.
    /// </summary>
    public string FlavourText => Loca.exists(flavourText) ? Loca.Get(flavourText) : string.Empty;

    [SerializeField]
    private SpecialPowerDefinition upgrade;

    private int upgradeCost = 60;

    private int additionalUpgradeCost;

    private bool _isUpgraded;

    public int AdditionalUpgradeCost { get => additionalUpgradeCost; set => additionalUpgradeCost = value; }

    /// <summary>
    /// Reads base plus additional cost, e.g. 60 + 15 = 75; setting it replaces only the base.
    /// </summary>
    public int UpgradeCost { get => upgradeCost + AdditionalUpgradeCost; set => upgradeCost = value; }

    public IEquipable Upgrade => upgrade;

    public bool IsUpgraded
    {
        get => _isUpgraded;
        set
        {
            _isUpgraded = value;
            // value is true whenever this branch runs, so upgrading an equipped power also equips
            // its upgrade.
            if (Upgrade != null && IsUpgraded && IsEquipped)
            {
                Upgrade.IsEquipped = value;
            }
        }
    }

    public Sprite Icon { get => _icon; set => _icon = value; }

    public string Name => Loca.Get(_name);

    /// <summary>
    /// An assigned description provider takes priority over the localized text.
    /// </summary>
    public string Description => optionalDescriptionProvider != null ? optionalDescriptionProvider.Description : Loca.Get(description);

    public event Action<IEquipable> EquipStatusChanged;

    public bool IsEquipped
    {
        get => _isEquipped;
        set
        {
            _isEquipped = value;
            // Listeners are told before the upgrade is updated.
            EquipStatusChanged?.Invoke(this);
            // While upgraded, the upgrade follows this power's equip state, both on and off.
            if (Upgrade != null && IsUpgraded)
            {
                Upgrade.IsEquipped = value;
            }
        }
    }

    public int AvailableTokens
    {
        get => currentlyUsedEnergy != null ? currentlyUsedEnergy.AvailableTokens : 0;
        set
        {
            if (currentlyUsedEnergy == null)
            {
                return;
            }
            var token = currentlyUsedEnergy.AvailableTokens;
            currentlyUsedEnergy.AvailableTokens = value;
            // Handlers receive the count from before the change.
            AvailableTokensChanged?.Invoke(this, token);
        }
    }

    public event Action<IUsageToken, int> AvailableTokensChanged;
    public void AddTokens(int num)
    {
        AvailableTokens += num;
    }

    /// <summary>
    /// With 3 available, asking for 5 returns false and keeps 3, while asking for 2 returns true
    /// and leaves 1. Without an energy set, any positive request fails because the count reads 0.
    /// </summary>
    public bool UseTokens(int num)
    {
        if (AvailableTokens < num)
        {
            return false;
        }

        AvailableTokens -= num;
        return true;
    }

    public void SetEnergyToUse(EnergyType energy)
    {
        currentlyUsedEnergy = energy;
    }

    public Rarity Rarity => rarity;

    /// <summary>
    /// Prices are the rarity's values cast to int.
    /// </summary>
    public int PriceToPurchase => (int) Rarity.BasePrice;

    public int ThreatPriceToPurchase => (int) Rarity.ThreatPrice;

    public int FoodPriceToPurchase => (int) Rarity.FoodPrice;

    /// <summary>
    /// GUID and Id both return id.
    /// </summary>
    public string GUID => id;

    [SerializeField]
    private Rarity rarity;

    public void __SetGUID(string guid)
    {
        
    }
}
