/*
 * Runs one workshop slot for a single custom weapon definition. It adopts the player's existing
 * weapon of that type from the inventory, or offers to unlock one, and then sells tier upgrades
 * and level improvements paid from the game balance. Start caches the scene singletons and calls
 * checkForExistingWeapon before Setup. Setup rebuilds the button listeners and texts depending on
 * whether inventoryInstance is set. An upgrade or improvement never edits the inventory entry in
 * place: it changes the BuildInformation, builds a new InventoryWeapon from it, detaches the old
 * weapon, swaps the two in the inventory and reassigns the same character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class CustomWeaponSlot : AbstractSelectableIcon
{
	[SerializeField]
	private CustomWeaponDefinition slotType;

	public event Action WeaponBuilt;

	public event Action WeaponUpgraded;

	[SerializeField]
	private Inventory inventory;

	[SerializeField]
	private Image weaponImage;

	[Header("Buttons")]
	[SerializeField]
	private Button slotButton;

	[SerializeField]
	private GlyphDisplay slotButtonGlyph;

	[SerializeField]
	private TextMeshProUGUI slotButtonText;

	[SerializeField]
	private GameObject slotCostContainer;

	[SerializeField]
	private TextMeshProUGUI slotCostText;

	[SerializeField]
	private Button levelButton;

	[SerializeField]
	private GlyphDisplay levelButtonGlyph;

	[SerializeField]
	private TextMeshProUGUI levelButtonCost;

	private Vector3 weaponStartPosition;

	[SerializeField]
	[Header("Descriptions")]
	private TextMeshProUGUI nameText;

	[SerializeField]
	private TextMeshProUGUI descriptionText;

	[SerializeField]
	private TextMeshProUGUI levelText;

	[SerializeField]
	private GameObject tierTextContainer;

	[SerializeField]
	private TextMeshProUGUI tierText;

	/// <summary>
	/// Added to BuildInformation.Level on each improvement, so levels go 0, 5, 10 and so on.
	/// </summary>
	private int weaponLevelStep = 5;

	/// <summary>
	/// Mixed into the upgrade card seed, so slots with different offsets draw different cards from
	/// the same run seed.
	/// </summary>
	[SerializeField]
	private int seedOffset;

	private CustomWeaponManager customWeaponManager;

	private WorkshopPanel workshopPanel;

	/// <summary>
	/// The player's weapon of slotType, or null while the slot is locked. Null makes Setup show the
	/// unlock button and hide the level button.
	/// </summary>
	private InventoryWeapon inventoryInstance;

	public CustomWeaponDefinition SlotType
	{
		get
		{
			return slotType;
		}
		set
		{
			slotType = value;
		}
	}

	public InventoryWeapon InventoryInstance
	{
		get
		{
			return inventoryInstance;
		}
		set
		{
			inventoryInstance = value;
		}
	}

	[Header("Weapon Bubble")]
	[SerializeField]
	private Transform weaponBubblePivotLeft;

	[SerializeField]
	private Transform weaponBubblePivotRight;

	[SerializeField]
	private bool flipWeaponBubble;

	[Header("Upgrade")]
	[SerializeField]
	private Animator hammerAnimator;

	private static readonly int Hammer = Animator.StringToHash("hammer");

	private CharacterInfoBubble bubble;

	/// <summary>
	/// A fresh weapon of slotType, used only to fill the info bubble while no real weapon exists.
	/// </summary>
	private InventoryWeapon dummyWeapon;

	private InputInformation inputInformation;

	public Button SlotButton
	{
		get
		{
			return slotButton;
		}
	}

	public Button LevelButton
	{
		get
		{
			return levelButton;
		}
	}

	public bool CanHaveModAdded
	{
		get
		{
			// A locked slot counts as modifiable. Otherwise a stored Tier below 6 allows another
			// mod, and each confirmed mod raises Tier by one.
			return InventoryInstance == null || InventoryInstance.BuildInformation.Tier < 6;
		}
	}

	private void Start()
	{
		// workshopPanel and bubble are still unset at this point, so this call only turns the two
		// glyphs off.
		Deselect();
		bubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterInfoBubble>();
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
		workshopPanel = GetComponentInParent<WorkshopPanel>();
		customWeaponManager = UnityEngine.Object.FindObjectOfType<CustomWeaponManager>();
		weaponImage.sprite = SlotType.WeaponInformation.Icon;
		dummyWeapon = new InventoryWeapon(slotType, 0, 1);
		dummyWeapon.Repair(true);
		// Captured before any shake tween runs, so PlayHammerAnimation can snap the image back to
		// its rest position.
		weaponStartPosition = weaponImage.transform.localPosition;
		checkForExistingWeapon();
		Setup();
	}

	private void checkForExistingWeapon()
	{
		foreach (IEquipable item in inventory.EquipablesInInventory)
		{
			InventoryWeapon inventoryWeapon;
			// If several inventory weapons match slotType, the last one enumerated becomes the
			// slot's weapon.
			if ((inventoryWeapon = item as InventoryWeapon) != null && (UnityEngine.Object)inventoryWeapon.BuildInformation.WeaponType == (UnityEngine.Object)slotType)
			{
				inventoryInstance = inventoryWeapon;
			}
		}
		// OnDestroy removes this handler.
		inventory.ItemAdded += updateMyWeapon;
	}

	private void updateMyWeapon(IEquipable equipable, bool systemAdd)
	{
		InventoryWeapon inventoryWeapon = equipable as InventoryWeapon;
		if (inventoryWeapon != null && (UnityEngine.Object)inventoryWeapon.BuildInformation.WeaponType == (UnityEngine.Object)SlotType)
		{
			inventoryInstance = inventoryWeapon;
			Setup();
		}
	}

	private void OnDestroy()
	{
		inventory.ItemAdded -= updateMyWeapon;
	}

	/// <summary>
	/// Meant to be called after every state change. The slot button listeners are cleared first so
	/// unlock and upgrade handlers never stack, and setupLevelUpButton clears its own button the
	/// same way.
	/// </summary>
	public void Setup()
	{
		nameText.text = slotType.Name;
		descriptionText.text = slotType.Description;
		slotButton.onClick.RemoveAllListeners();
		if (InventoryInstance == null)
		{
			SetupUnlockButton();
		}
		else
		{
			SetupUpgradeButton();
		}
		setupLevelUpButton();
		updateTexts();
	}

	private void updateTexts()
	{
		if (inventoryInstance != null)
		{
			tierTextContainer.SetActive(true);
			// The level is shown one higher than stored and the tier one lower, so Level 4 reads
			// as level 5 and Tier 1 reads as tier 0.
			levelText.text = string.Format(Loca.Get("level_x"), inventoryInstance.InspectionInstance.Level + 1);
			tierText.text = string.Format(Loca.Get("tier_x"), inventoryInstance.BuildInformation.Tier - 1);
		}
		else
		{
			tierTextContainer.SetActive(false);
			levelText.text = " ";
			tierText.text = " ";
		}
	}

	private void SetupUpgradeButton()
	{
		if (!CanHaveModAdded)
		{
			slotButton.gameObject.SetActive(false);
		}
		int upgradeCost = customWeaponManager.UpgradeCostForInstance(InventoryInstance);
		slotButtonText.text = Loca.Get("interface/workshop_upgrade_weapon_tier");
		// The cost badge is hidden when the cost is zero, but the text is still written.
		slotCostContainer.SetActive(upgradeCost != 0);
		slotCostText.text = upgradeCost.ToString();
		slotButton.onClick.AddListener(UpgradeWeapon);
	}

	private void setupLevelUpButton()
	{
		levelButton.onClick.RemoveAllListeners();
		if (inventoryInstance != null)
		{
			int improvementCost = customWeaponManager.ImprovementCost(InventoryInstance);
			levelButton.gameObject.SetActive(true);
			levelButtonCost.text = improvementCost.ToString();
			levelButton.onClick.AddListener(ImproveWeapon);
		}
		else
		{
			levelButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Charges the improvement cost in Parts, raises the level by weaponLevelStep, and then
	/// replaces the weapon with a rebuilt one. If the funds are short, a popup is shown instead.
	/// </summary>
	private void ImproveWeapon()
	{
		GameBalance.GameEconomyAmount amount = new GameBalance.GameEconomyAmount
		{
			Parts = customWeaponManager.ImprovementCost(InventoryInstance)
		};
		if (GameBalance.Instance.SufficientFunds(amount))
		{
			GameBalance.Instance.ReduceAmount(amount);
			// This local shadows the field, so the old weapon stays reachable after
			// InventoryInstance points at the replacement. Detach and removal below must act on
			// the old weapon.
			InventoryWeapon inventoryInstance = this.inventoryInstance;
			inventoryInstance.BuildInformation.Level += weaponLevelStep;
			// Read before Detach so that the replacement can be assigned to the same character
			// afterwards.
			CharacterBehaviour characterAssignedTo = inventoryInstance.CharacterAssignedTo;
			InventoryWeapon inventoryWeapon = new InventoryWeapon(inventoryInstance.BuildInformation);
			inventoryInstance.Detach();
			InventoryInstance = inventoryWeapon;
			inventory.RemoveFromInventory(inventoryInstance);
			inventory.AddToInventory(inventoryWeapon, true);
			inventoryWeapon.Assign(characterAssignedTo);
			PlayHammerAnimation();
			Setup();
		}
		else
		{
			NotEnoughFunds();
		}
	}

	/// <summary>
	/// Checks tools without charging them, picks the modifier pool for the current tier, and opens
	/// the card panel. If tools are short it returns without showing a popup. A tier outside 1 to 5
	/// keeps the Tier1 pool.
	/// </summary>
	private void UpgradeWeapon()
	{
		GameBalance.GameEconomyAmount amount = new GameBalance.GameEconomyAmount
		{
			Tools = customWeaponManager.UpgradeCostForInstance(InventoryInstance)
		};
		if (!GameBalance.Instance.SufficientTools(amount))
		{
			return;
		}
		CustomWeaponDefinition customWeaponDefinition = slotType;
		WeaponModifierDefinition[] modifierPool = customWeaponDefinition.Tier1Modifier;
		switch (InventoryInstance.BuildInformation.Tier)
		{
		case 1:
			modifierPool = customWeaponDefinition.Tier1Modifier;
			break;
		case 2:
			modifierPool = customWeaponDefinition.Tier2Modifier;
			break;
		case 3:
			modifierPool = customWeaponDefinition.Tier3Modifier;
			break;
		case 4:
			modifierPool = customWeaponDefinition.Tier4Modifier;
			break;
		case 5:
			modifierPool = customWeaponDefinition.Tier5Modifier;
			break;
		}
		// The seed is fixed by the run seed, seedOffset, the current tier and the sibling index,
		// so reopening the same slot at the same tier in the same run shows the same cards. For
		// example, run seed 100, offset 7, tier 2 and index 3 give 112.
		int seed = RunStateFactory.Instance.RandomGeneratorForRun.Seed + seedOffset + InventoryInstance.BuildInformation.Tier + base.transform.GetSiblingIndex();
		RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(seed);
		// At most three cards are offered. A pool of two gives two cards.
		int cardCount = Mathf.Min(modifierPool.Length, 3);
		// Both the shuffle keys and the rolled mod parameters come from the seeded generator, so
		// they repeat for a given seed. Payment happens only after a card is picked, through
		// ConfirmModSelection with the tool amount computed above.
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopModCardsPanel>().ShowModSelection(modifierPool.OrderBy((WeaponModifierDefinition _) => random.NextDouble()).Take(cardCount).ToArray()
			.Select((WeaponModifierDefinition t) => new WeaponModSpec
			{
				ModFactory = t.modFactory,
				ModInputs = t.modFactory.RollParameters(random),
				IsBonusMod = true
			}).ToArray(), delegate(WeaponModSpec mod)
		{
			ConfirmModSelection(mod, amount);
		});
	}

	public void ConfirmModSelection(WeaponModSpec mod, GameBalance.GameEconomyAmount cost)
	{
		// This is where the tool cost deferred by UpgradeWeapon is actually deducted.
		GameBalance.Instance.ReduceAmount(cost);
		InventoryWeapon inventoryInstance = this.inventoryInstance;
		// The mod array is copied into a list and reassigned, rather than grown in place.
		List<WeaponModSpec> modSpecs = new List<WeaponModSpec>(InventoryInstance.BuildInformation.ModSpecifications);
		modSpecs.Add(mod);
		inventoryInstance.BuildInformation.ModSpecifications = modSpecs.ToArray();
		inventoryInstance.BuildInformation.Tier++;
		// Copies the level from the inspection instance into the build data before the rebuild
		// below reads it.
		inventoryInstance.BuildInformation.Level = inventoryInstance.InspectionInstance.Level;
		CharacterBehaviour characterAssignedTo = inventoryInstance.CharacterAssignedTo;
		InventoryWeapon inventoryWeapon = new InventoryWeapon(inventoryInstance.BuildInformation);
		inventoryInstance.Detach();
		InventoryInstance = inventoryWeapon;
		inventory.RemoveFromInventory(inventoryInstance);
		inventory.AddToInventory(inventoryWeapon, true);
		inventoryWeapon.Assign(characterAssignedTo);
		PlayHammerAnimation();
		// Other listeners hear about the upgrade before Setup refreshes this slot.
		customWeaponManager.TriggerWeaponUpgradedEvent(this);
		Setup();
	}

	private void SetupUnlockButton()
	{
		// The unlock price comes from the manager and is shared by all slots.
		int currentCost = customWeaponManager.CurrentCost;
		slotButtonText.text = Loca.Get("interface/workshop_unlock_weapon");
		slotCostContainer.SetActive(currentCost != 0);
		slotCostText.text = currentCost.ToString();
		slotButton.onClick.AddListener(delegate
		{
			UnlockWeapon();
		});
	}

	private void UnlockWeapon()
	{
		GameBalance.GameEconomyAmount amount = new GameBalance.GameEconomyAmount
		{
			Tools = customWeaponManager.CurrentCost
		};
		if (GameBalance.Instance.SufficientTools(amount))
		{
			GameBalance.Instance.ReduceAmount(amount);
			BuildWeapon();
		}
		else
		{
			NotEnoughFunds();
		}
	}

	/// <summary>
	/// Creates and adds a new weapon and raises WeaponBuilt. By default it then opens the first mod
	/// selection, which runs its own tool check and charges only when a card is confirmed.
	/// skipUpgrade builds the weapon without opening that selection.
	/// </summary>
	public void BuildWeapon(bool skipUpgrade = false)
	{
		InventoryInstance = new InventoryWeapon(slotType, 0, 1);
		inventory.AddToInventory(InventoryInstance, false);
		InventoryInstance.Repair(false);
		this.WeaponBuilt?.Invoke();
		if (!skipUpgrade)
		{
			UpgradeWeapon();
		}
	}

	private void NotEnoughFunds()
	{
		Popup instance = Popup.Instance;
		instance.SetText("interface/insufficient_currency", "", "", Popup.defaultCloseMessage, true);
		instance.ShowPrompt(null, 0f);
	}

	public override void Select()
	{
		if ((UnityEngine.Object)workshopPanel != (UnityEngine.Object)null)
		{
			workshopPanel.SelectItem(this);
		}
	}

	public override void Highlight()
	{
		if ((UnityEngine.Object)workshopPanel != (UnityEngine.Object)null)
		{
			workshopPanel.HighlightItem(this);
		}
		slotButtonGlyph.DisableGlyph = false;
		levelButtonGlyph.DisableGlyph = false;
		// The hover bubble is shown only when a joystick is not in use.
		if (!inputInformation.UsingJoystick)
		{
			// A locked slot previews the dummy weapon's stats.
			InventoryWeapon inventoryWeapon = ((inventoryInstance != null) ? inventoryInstance : dummyWeapon);
			bubble.SetCachedInformation(inventoryWeapon);
			if (flipWeaponBubble)
			{
				bubble.SetCachedFlip(true);
				bubble.SetTarget(weaponBubblePivotRight.position);
			}
			else
			{
				bubble.SetTarget(weaponBubblePivotLeft.position);
			}
		}
	}

	public override void Deselect()
	{
		if ((UnityEngine.Object)workshopPanel != (UnityEngine.Object)null)
		{
			workshopPanel.DeselectItem();
		}
		slotButtonGlyph.DisableGlyph = true;
		levelButtonGlyph.DisableGlyph = true;
		if ((UnityEngine.Object)bubble != (UnityEngine.Object)null)
		{
			bubble.Hide();
		}
	}

	private void PlayHammerAnimation()
	{
		hammerAnimator.SetTrigger(Hammer);
		Transform transform = weaponImage.transform;
		// Killing running tweens and resetting the position first keeps repeated presses from
		// stacking shakes and drifting the image.
		transform.DOKill();
		transform.localPosition = weaponStartPosition;
		// The shake starts 0.33 seconds after the hammer trigger and lasts 0.5 seconds, with
		// strength 5 on x and y and 10 vibrations.
		transform.DOShakePosition(0.5f, new Vector3(1f, 1f, 0f) * 5f, 10, 90f, false, true).SetDelay(0.33f);
	}
}
