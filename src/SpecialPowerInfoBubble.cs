/*
 * Fills the info bubble for a special power slot. It handles three cases: a locked slot, a known
 * power definition, or a plain usable. When none applies, it shows a "no power" name. The
 * SetCachedInformation overloads store what to show, and ApplyCachedInformation renders it. Button
 * visibility depends on whether the merchant panel is expanded, the GUI state and whether a wave
 * is running.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SpecialPowerInfoBubble : AbstractInfoBubble
{
	[SerializeField] TextMeshProUGUI nameField;
	[SerializeField] GameObject descriptionObject;
	[SerializeField] TextMeshProUGUI descriptionField;
	[SerializeField] TextMeshProUGUI flavourTextField;

	[SerializeField] GameObject swapButton;
	[SerializeField] GameObject purchaseButton;

	[Header("Upgrade")]
	[SerializeField] GameObject upgradeObject;
	[SerializeField] TextMeshProUGUI UpgradeTitleField;
	[SerializeField] TextMeshProUGUI UpgradeDescriptionField;
	[SerializeField] GameObject costObject;
	[SerializeField] TextMeshProUGUI costField;
	
	[SerializeField] Color standardUpgradeColor;
	[SerializeField] Color upgradedUpgradeColor;
	[SerializeField] GameObject upgradeButton;

	[Header("Unlock")]
	[SerializeField] GameObject unlockCostObject;
	[SerializeField] TextMeshProUGUI unlockCostField;
	[SerializeField] GameObject unlockButton;
	
	/// <summary>
	/// Localization keys resolved through Loca.Get, not display text.
	/// </summary>
	const string noItem_string = "interface/no_special_power";

	const string upgrade_heading = "interface/upgrade_heading";
	const string upgraded_heading = "interface/upgraded_heading";

	const string lockedslot_heading = "interface/locked_power_slot_heading";
	const string lockedslot_description = "interface/locked_power_slot_description";

	SpecialPowerDefinition cachedSpecialPower;
	SpecialPowerSlotManager specialPowerSlotManager;
	Usable cachedUsable;
	bool cachedIsLocked;


	RAGameManager manager;
	MerchantShop merchantShop;
	MerchantPanel merchantPanel;
	GUIStateManager guiStateManager;

	UpgradeCostModifierProvider upgradeCostModifierProvider;

	protected override void Start()
	{
		base.Start();
		
		guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
		merchantShop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();
		merchantPanel = merchantShop.Panel;
		upgradeCostModifierProvider = FindObjectOfType<UpgradeCostModifierProvider>();
		specialPowerSlotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;

		manager = RAGameManager.FindInstance();
	}


	/// <summary>
	/// Clears the power definition, so ApplyCachedInformation falls through to the usable branch
	/// unless the cached locked flag is set.
	/// </summary>
	public void SetCachedInformation(Usable usable)
	{
		cachedUsable = usable;
		cachedSpecialPower = null;
	}

	public void SetCachedInformation(SpecialPowerDefinition power, bool lockedSlot = false)
	{
		cachedIsLocked = lockedSlot;
		// Finds the usable matching this power through the slot proxy and stores it alongside the
		// definition.
		cachedUsable = SpecialPowerSlotProxy.SearchUsableForPower(power);
		cachedSpecialPower = power;
	}

	/// <summary>
	/// Every optional section and button is hidden first, so each branch below only needs to turn
	/// on what it uses.
	/// </summary>
	public override void ApplyCachedInformation()
	{
		bool dispencerOpen = merchantPanel.IsExpanded;

		// The swap button appears only with the merchant panel closed and the GUI in its Base
		// state.
		swapButton.SetActive(!dispencerOpen && guiStateManager.CurrentState == GUIState.Base);
		purchaseButton.SetActive(dispencerOpen);

		upgradeObject.SetActive(false);
		costObject.SetActive(false);
		upgradeButton.SetActive(false);
		unlockCostObject.SetActive(false);
		unlockButton.SetActive(false);

		flavourTextField.gameObject.SetActive(false);

		if (cachedIsLocked)
		{
			var lockedText = Loca.Get(lockedslot_heading).ToUpper();
			// The heading is a format string. Example: 2 unlocked slots out of 4 fill it with 3
			// and 4, naming the next slot to unlock.
			nameField.text = string.Format(lockedText, specialPowerSlotManager.UnlockedSlotCount + 1, specialPowerSlotManager.NumSlots);
			descriptionField.text = Loca.Get(lockedslot_description).ToUpper();
			unlockCostField.text = specialPowerSlotManager.NextSlotCost.ToString();
			descriptionObject.SetActive(true);
			unlockCostObject.SetActive(true);
			swapButton.SetActive(false);
			// Unlocking is offered only while the merchant panel is closed; the locked branch
			// always hides swapping.
			unlockButton.SetActive(!dispencerOpen);
		}
		else
		{
			if (cachedSpecialPower != null)
			{
				descriptionObject.SetActive(true);

				nameField.text = cachedSpecialPower.Name.ToUpper();
				descriptionField.text = cachedSpecialPower.Description.ToUpper();

				UpgradeTitleField.text = cachedSpecialPower.IsUpgraded ? Loca.Get(upgraded_heading).ToUpper() : Loca.Get(upgrade_heading).ToUpper();
				// Powers without an Upgrade get an empty upgrade description.
				UpgradeDescriptionField.text = cachedSpecialPower.Upgrade != null ? cachedSpecialPower.Upgrade.Description.ToUpper() : "";

				UpgradeTitleField.color = cachedSpecialPower.IsUpgraded ? upgradedUpgradeColor : standardUpgradeColor;
				UpgradeDescriptionField.color =  cachedSpecialPower.IsUpgraded ? upgradedUpgradeColor : standardUpgradeColor;

				// Full details, including flavour text and upgrade cost, show between waves or
				// while the merchant panel is open. The non-short-circuit | evaluates both
				// operands, and the result matches ||.
				if (!manager.WaveInfo.IsWaveRunning | dispencerOpen)
				{
					// The flavour text field is hidden when the text is empty, even though the
					// quoted string is still assigned.
					bool hasFlavourText = cachedSpecialPower.FlavourText != "";
					flavourTextField.text = $"'{cachedSpecialPower.FlavourText}'";
					flavourTextField.gameObject.SetActive(hasFlavourText);

					// upgrade information and button for upgrades
					upgradeObject.SetActive(true);
					
					
					// Only a power not yet upgraded shows a cost, passed through the upgrade cost
					// modifier. Its button is hidden while the merchant panel is open.
					if (!cachedSpecialPower.IsUpgraded)
					{
						// upgrade button
						upgradeButton.SetActive(!dispencerOpen);
						costField.text = upgradeCostModifierProvider.ModifiedUpgradeCost(cachedSpecialPower.UpgradeCost).ToString();
						costObject.SetActive(true);
					}
				} else {
					
					// only show upgrade information if it has been upgraded
					if(cachedSpecialPower.IsUpgraded)
					{
						upgradeObject.SetActive(true);
					}
				}
			}
			else if (cachedUsable != null)
			{
				descriptionObject.SetActive(true);
				nameField.text = Loca.Get(cachedUsable.Meta.name).ToUpper();
				descriptionField.text = Loca.Get(cachedUsable.Meta.description).ToUpper();
			}
			else
			{
				nameField.text = Loca.Get(noItem_string).ToUpper();
				descriptionObject.SetActive(false);
			}
		}

	}
}
