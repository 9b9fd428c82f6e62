/*
 * Wraps a WeaponBuildInformation record as an equipable, sellable inventory item. A WeaponInstance
 * is built lazily from the record and cached. Stats are read from that cached instance, and
 * Assign, Repair and Detach equip, rebuild or dequip it on the assigned character. Prices come
 * from the weapon type's rarity, and the sell value also depends on repair state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryWeapon : IEquipable, IMerchantSellable
{
    /// <summary>
    /// Half of this is added to the sell value once the weapon is repaired.
    /// </summary>
    public float RepairCost { get; set; } = 10f;

    protected CharacterBehaviour _characterAssignedTo;
    string characterID = string.Empty;
    protected string _characterId;

    protected WeaponInstance _inspectionInstance;


    /// <summary>
    /// Rolls fresh mod specifications for the type, whereas the other constructor keeps the record
    /// it is given.
    /// </summary>
    public InventoryWeapon(WeaponTypeSpecification typeSpec, int level, int tier = 0)
    {
        BuildInformation = new WeaponBuildInformation
        {
            WeaponType = typeSpec,
            Level = level,
            Tier = tier
        };
        BuildInformation.ModSpecifications = WeaponBuilder.RollModifiers(BuildInformation.WeaponType);
    }


    public InventoryWeapon(WeaponBuildInformation buildInfo)
    {
        BuildInformation = buildInfo;
    }
    
    public WeaponBuildInformation BuildInformation { get; set; }

    public float BaseSellValue
    {
        get
        {
            return 4;
        }
    }
    public float CurrentSellValue
    {
        get {
            float value;
            // Example: a multiplier of 2.5 gives 10, and a repaired weapon with the default
            // RepairCost adds 5, giving 15. Mathf.Round sends .5 to the even number, so 4.5
            // becomes 4.
            value = BaseSellValue * BuildInformation.WeaponType.Rarity.WeaponWorthMultiplier;
            if (IsRepaired)
            {
                value = value + RepairCost / 2;
            }
            return Mathf.Round(value);
        }
    }

    public bool NeedsToBeRepaired
    {
        get
        {
            return !IsRepaired;
        }
    }

    public event Action<InventoryWeapon, bool> WeaponRepaired;

    public bool IsRepaired
    {
        get
        {
            return BuildInformation.IsRepaired;
        }
    }

    public void Repair(bool systemRepair)
    {
        // The cache is cleared before the flag is set, so the next InspectionInstance read builds
        // a repaired weapon. If an instance was equipped, it is swapped for the rebuilt one;
        // otherwise only the flag changes.
        WeaponInstance previousInstance = this._inspectionInstance;
        this._inspectionInstance = null;
        BuildInformation.IsRepaired = true;
        if (previousInstance != null && CharacterAssignedTo != null)
        {
            previousInstance.Dequip();
            InspectionInstance.Equip(CharacterAssignedTo);
        }
        WeaponRepaired?.Invoke(this, systemRepair);
    }
	
    public WeaponInstance InspectionInstance
    {
        get
        {
            // Built on first read and cached until Assign or Repair clears it. DamagePerSecond and
            // the equip paths all read through here.
            return _inspectionInstance ?? (_inspectionInstance = WeaponBuilder.BuildWeapon(BuildInformation));
        }
    }

    public float DamagePerSecond
    {
        get
        {
            WeaponInstance weaponInstance = InspectionInstance;
            // Example: 2 attacks per second at 15 damage gives 30.
            return weaponInstance.AttacksPerSeconds * weaponInstance.Damage;
        }
    }

    public event Action<IEquipable> EquipStatusChanged;

    public CharacterBehaviour CharacterAssignedTo
    {
        get
        {
            return _characterAssignedTo;
        }

        // Every set raises EquipStatusChanged, even when the value stays the same.
        private set
        {
            _characterAssignedTo = value;
            EquipStatusChanged?.Invoke(this);
        }
    }

    public string CharacterID
    {
        get {
            return characterID;
        }
        set {
            characterID = value;
        }
    }

    public void Assign(CharacterBehaviour character)
    {
		// A null character leaves the weapon's state unchanged.
		if(character==null){
			return;
		}
        CharacterID = character.Character.GUID;
        CharacterAssignedTo = character;
        // Clearing the cache makes the equipped instance a fresh build.
        _inspectionInstance = null;
        InspectionInstance.Equip(character);
    }

    public void Detach()
    {
        // The slot is cleared first, because the character reference is dropped right after.
        if (CharacterAssignedTo != null && !CharacterAssignedTo.Equals(null))
        {
            CharacterAssignedTo.Character.Stats.WeaponItemSlot = null;
        }
        CharacterID = string.Empty;
        CharacterAssignedTo = null;
        // The cached instance, the one Assign or Repair equipped, is dequipped.
        InspectionInstance.Dequip();
    }

    public Sprite Icon
    {
        get { return BuildInformation.WeaponType.WeaponInformation.WeaponIcon; }
    }

    public string Name
    {
        get { return BuildInformation.WeaponType.WeaponInformation.WeaponName; }
    }

    public string Description
    {
        get { return string.Empty; }
    }

    public bool IsEquipped
    {
        get
        {
            // Equipped state follows CharacterID, which Assign sets and Detach clears. The setter
            // ignores assigned values.
            return CharacterID != String.Empty;
        }
        set
        {
        }
    }

    public int PriceToPurchase
    {
        get
        {
            return Mathf.RoundToInt(BuildInformation.WeaponType.Rarity.BasePrice);
        }
    }

    public int ThreatPriceToPurchase
    {
        get
        {
            return Mathf.RoundToInt(BuildInformation.WeaponType.Rarity.ThreatPrice);
        }
    }

    public int FoodPriceToPurchase
    {
        get
        {
            return Mathf.RoundToInt(BuildInformation.WeaponType.Rarity.FoodPrice);
        }
    }

    public static IEnumerable<InventoryWeapon> OrderedWeapons(IEnumerable<InventoryWeapon> items)
    {
        // Sorting is deferred until the result is enumerated. Repaired weapons come first, then
        // higher rarity index, then higher level, so an unrepaired rarity-3 weapon follows a
        // repaired rarity-1 one.
        return items.OrderByDescending(w =>
            {
                if (!w.IsRepaired)
                    return 0;
                return 1;
            })
            .ThenByDescending(w => w.BuildInformation.WeaponType.Rarity.Index)
            .ThenByDescending(w => w.BuildInformation.Level);
    }
}
