/*
 * Before an action goes ahead, this checks whether weapons, base items or special powers could be
 * equipped into free slots but are not. With no such category the callback runs immediately. With
 * exactly one, a category-specific localized warning appears, and with two or three a combined
 * warning appears. The popup prompt receives the callback, except during an active tutorial, where
 * the callback is dropped and the continue text is left off.
 */
using System;
using System.Linq;
using UnityEngine;

public class UnequippedWarning : MonoBehaviour
{
	private const string warning_title = "interface/warning";
	private const string warning_unequipped_weapon = "interface/warning_unequipped_weapon";
	private const string warning_unequipped_base_item = "interface/warning_unequipped_base_item";
	private const string warning_unequipped_special_power = "interface/warning_unequipped_special_power";
	private const string warning_unequipped_multiple = "interface/warning_unequipped_multiple";
	private const string warning_continue = "interface/warning_continue";
	
	[Header("Special Powers")]
	[SerializeField] private Inventory specialPowerInventory;
	
	[Header("Base Items")]
	[SerializeField] private Inventory baseItemInventory;
	[SerializeField] private BaseItemSlotManager baseItemSlotManager;
	
	[Header("Weapons")]
	[SerializeField] private Inventory weaponInventory;
	[SerializeField] private bool includeBrokenWeapons;
	
	private SurvivorManager survivorManager;
	private SpecialPowerSlotManager specialPowerSlotManager;
	
	void Start()
	{
		survivorManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorManager>();
		specialPowerSlotManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotManager>();	
	}
	
	public void CheckForWarning(Action callback)
	{
		// Counts how many categories qualify; the count alone decides between no popup, a specific
		// message and the combined message.
		int reasons = 0;
		
		if (HasUnequippedWeapon())
		{
			reasons++;
		}

		if (HasUnequippedBaseItem())
		{
			reasons++;
		}

		if (HasUnequippedSpecialPower())
		{
			reasons++;
		}

		if (reasons == 0)
		{
			if (callback != null)
			{
				callback();
			}
		}
		else if (reasons == 1)
		{
			// The checks run again to find which single category counted, so they must give the
			// same answers as just above.
			if (HasUnequippedWeapon())
			{
				DisplayWarning(warning_unequipped_weapon, callback);
			}
			else if (HasUnequippedBaseItem())
			{
				DisplayWarning(warning_unequipped_base_item, callback);
			}
			else if (HasUnequippedSpecialPower())
			{
				DisplayWarning(warning_unequipped_special_power, callback);
			}
		}
		else
		{
			DisplayWarning(warning_unequipped_multiple, callback);
		}
	}
	
	private bool HasUnequippedWeapon()
	{
		int slotCount = survivorManager.AliveSurvivorsInTeam.Count();
		// A weapon counts as available when repaired, or in any state if includeBrokenWeapons is
		// set; the slot count is the number of alive survivors in the team.
		var availableWeapons = weaponInventory.EquipablesInInventory.Where(t => (t as InventoryWeapon).IsRepaired || includeBrokenWeapons);
		
		int equippedCount = availableWeapons.Where(t => t.IsEquipped).Count();
		// For example, with 3 survivors, 2 equipped and 1 spare, the result is true; with 3
		// equipped, it is false even if spares remain.
		int unequippedCount = availableWeapons.Where(t => !t.IsEquipped).Count();

		//has less equipped than there are slots, but also has free weapons
		return equippedCount < slotCount && unequippedCount != 0;
	}
	
	private bool HasUnequippedBaseItem()
	{
		// Base item slots come from the unlocked slot count, not from the survivors.
		int slotCount = baseItemSlotManager.UnlockedSlotCount;
		
		int equippedCount = baseItemInventory.EquipablesInInventory.Where(t => t.IsEquipped).Count();
		int unequippedCount = baseItemInventory.EquipablesInInventory.Where(t => !t.IsEquipped).Count();

		//has less equipped than there are slots, but also has free items
		return equippedCount < slotCount && unequippedCount != 0;
	}
	
	private bool HasUnequippedSpecialPower()
	{
		int slotCount = specialPowerSlotManager.UnlockedSlotCount;
		
		int equippedCount = specialPowerInventory.EquipablesInInventory.Where(t => t.IsEquipped).Count();
		int unequippedCount = specialPowerInventory.EquipablesInInventory.Where(t => !t.IsEquipped).Count();

		//has less equipped than there are slots, but also has free powers
		return equippedCount < slotCount && unequippedCount != 0;
	}
	
	private void DisplayWarning(string warning, Action callback)
	{
		var popup = Popup.Instance;
		string warningLoca = Loca.Get(warning);

		// During the tutorial the prompt is shown without a callback, so confirming it does not
		// run the pending action.
		if (GameObjectSingleton<TutorialManager>.Instance.Active)
		{
			callback = null;
		}
		else
		{
			// The continue text is appended only when the callback will be passed on to the
			// prompt.
			warningLoca += (" " + Loca.Get(warning_continue));
		}
		
		popup.SetText(Loca.Get(warning_title), warningLoca);
		popup.ShowPrompt(callback);
	}
}
