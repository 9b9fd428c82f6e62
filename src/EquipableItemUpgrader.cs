/*
 * Holds the one equipable item currently offered for upgrade and runs the paid upgrade for it. Its
 * GameObject is active only while an item is held: SetItem activates it, and ClearAnyItem, also
 * run at Start, hides it. ClearBaseItem and ClearPower clear the held item only when it is of
 * their own kind and leave an item of the other kind in place.
 */
using UnityEngine;

public class EquipableItemUpgrader : AbstractUpgrader
{
	private AbstractSelectableIcon itemGuiIcon;
	private IEquipUpgradable upgradable;
	[SerializeField]
	protected VariableSound upgradeSound;

	private const string upgradeButtonString = "interface/upgrade_button";

	private UpgradeCostModifierProvider costModifierProvider;

	public event System.Action<IEquipUpgradable> OnItemUpgraded;

	protected override bool hasItemSelected
	{
		get
		{
			return itemGuiIcon != null;
		}
	}

	protected override bool allowedToUpgrade
	{
		get
		{
			// Upgrading needs a held icon and an item that is not yet upgraded and has an Upgrade
			// to apply.
			if (itemGuiIcon == null)
			{
				return false;
			}
			if (upgradable == null)
			{
				return false;
			}
			if (upgradable.IsUpgraded)
			{
				return false;
			}
			if (upgradable.Upgrade == null)
			{
				return false;
			}
			return true;
		}
	}

	private void Awake()
	{
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
	}

	protected override void Start()
	{
		base.Start();
		ClearAnyItem();
	}

	public void SetItem(AbstractSelectableIcon itemRep, IEquipUpgradable _upgradable)
	{
		gameObject.SetActive(true);
		itemGuiIcon = itemRep;
		upgradable = _upgradable;
	}

	public void ClearBaseItem()
	{
		if (upgradable != null && upgradable is BaseItemDefinition)
		{
			ClearAnyItem();
		}
	}

	public void ClearPower()
	{
		if (upgradable != null && upgradable is SpecialPowerDefinition)
		{
			ClearAnyItem();
		}
	}

	public void ClearAnyItem()
	{
		itemGuiIcon = null;
		upgradable = null;
		gameObject.SetActive(false);
	}

	public override void TryUpgrade()
	{
		var popup = Popup.Instance;
		if (popup.IsExpanded)
		{
			return;
		}
		// Icon and item are captured here, so the confirmation applies to the item shown when the
		// prompt opened, even if the selection changes or clears before the player confirms.
		var cachedGuiIcon = itemGuiIcon;
		var cachedUpgradable = upgradable;
		var balance = GameBalance.Instance;
		if (costModifierProvider == null)
		{
			costModifierProvider = FindObjectOfType<UpgradeCostModifierProvider>();
		}
		// Funds are compared with the modified cost when the prompt opens; parts are only deducted
		// once the player confirms.
		float upgradeCost = costModifierProvider.ModifiedUpgradeCost(cachedUpgradable.UpgradeCost);
		if (balance.PartsBalance.Amount >= upgradeCost)
		{
			popup.SetText(Loca.Get(upgradeButtonString), cachedUpgradable.Upgrade.Description, false);
			popup.ShowPrompt(delegate
			{
				cachedUpgradable.IsUpgraded = true;
				cachedGuiIcon.Refresh();
				balance.PartsBalance.AddAmount(-upgradeCost);
				GameObjectSingleton<SoundSpawner>.Instance.PlaySound(upgradeSound);
				if (this.OnItemUpgraded != null)
				{
					this.OnItemUpgraded(cachedUpgradable);
				}
			}, upgradeCost);
		}
		else
		{
			popup.SetText("interface/insufficient_scrap", "", "", Popup.defaultCloseMessage);
			popup.ShowPrompt();
		}
	}
}
