/*
 * Runs the second base tutorial. When the truck starts unloading, a hint chain covers feeding,
 * leveling, parts (granting 200 of them) and powers. Three equip events, for power slot 0, base
 * item slot 0 and any starting survivor's weapon, each set a flag once. The power and item events
 * start further chains: extra slots and items, or upgrades and weapons. Every chain ends in
 * CheckForTutorialEnding, which shows the start-mission hint only when all three flags are set and
 * otherwise closes the hint. The event handlers are removed in OnDestroy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SecondBaseTutorial : AbstractBaseTutorial
{
	[SerializeField] private RectTransform foodBar;
	[SerializeField] private RectTransform partsBar;
	[SerializeField] private BaseItemSlotManager baseSlotManager;

	private SpecialPowerSlotManager specialPowerManager;
	private CharacterBehaviour[] survivors;

	private SurvivorTruck truck;
	private ControllerBaseNavigation controllerBaseNavigation;

	/// <summary>
	/// These flags are never reset, so each follow-up chain runs only on the first matching equip.
	/// </summary>
	private bool hasEquippedAPower;
	private bool hasEquippedAnItem;
	private bool hasEquippedAWeapon;

	protected override bool IsCorrectMission {
		get {
			return GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.SecondBase;
		}
	}

	protected override void StartImpl()
	{
		truck = FindObjectOfType<SurvivorTruck>();
		// The handler removes itself, so the hints start only on the first unload.
		truck.OnStartedUnloadingCharacters += OnStartedUnloadingCharacters;

		controllerBaseNavigation = FindObjectOfType<ControllerBaseNavigation>();
		
		specialPowerManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
		// Only the first power slot and the first base item slot are watched.
		specialPowerManager.Slots[0].SlotEquipChanged += OnPowerSlotEquipChanged;

		baseSlotManager.Slots[0].SlotEquipChanged += OnItemSlotEquipChanged;

		// Only survivors alive in the team at start are watched for weapon changes.
		survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
		foreach (var character in survivors)
		{
			character.Character.Stats.WeaponChanged += OnSurvivorWeaponChanged;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (specialPowerManager != null && specialPowerManager.Slots != null && specialPowerManager.Slots[0] != null) {
			specialPowerManager.Slots[0].SlotEquipChanged -= OnPowerSlotEquipChanged;
		}
		if (specialPowerManager != null && specialPowerManager.Slots != null && specialPowerManager.Slots[0] != null) {
			baseSlotManager.Slots[0].SlotEquipChanged -= OnItemSlotEquipChanged;
		}

		if (survivors != null)
		{
			foreach (var character in survivors)
			{
				if (character != null)
				{
					character.Character.Stats.WeaponChanged -= OnSurvivorWeaponChanged;
				}
			}
		}
	}

	private void OnStartedUnloadingCharacters()
	{
		truck.OnStartedUnloadingCharacters -= OnStartedUnloadingCharacters;

		DOVirtual.DelayedCall(0.4f, delegate
		{
			ShowFeeding();
		});
	}

	private void ShowFeeding()
	{
		teacherBubble.Show();
		teacherBubble.TeacherGoLeft();
		teacherBubble.MoveTo(foodBar.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_feeding"), () => ShowSurvivorLeveling());
	}

	private void ShowSurvivorLeveling()
	{
		CharacterPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
		RectTransform character = ((Component)panel.SpawnedItems[0]).GetComponent<RectTransform>();
		teacherBubble.MoveTo(character.position);

		var hintText = string.Format(Loca.Get("tutorials/walkthrough_base2_food_levelup"),
			GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_SellWeapon));
		
		teacherBubble.GenericClickableHint(hintText,	() => ShowParts());
	}

	private void ShowParts()
	{
		teacherBubble.MoveTo(partsBar.position);

		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_scrap"), () => GiveParts());
	}

	private void GiveParts()
	{
		// The 200 parts are added before the hint shows, so the player can spend them right away.
		GameBalance.Instance.PartsBalance.AddAmount(200);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_scrap_give"), () => ShowPowers());

	}

	private void ShowPowers()
	{
		// HandleCancel on the controller navigation runs before each hint that is started by an
		// event or opens a new chain.
		controllerBaseNavigation.HandleCancel();

		SpecialPowerSlotsPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
		RectTransform power = ((Component)panel.SpawnedItems[0]).GetComponent<RectTransform>();

		teacherBubble.Show();
		teacherBubble.MoveTo(power.position);
		teacherBubble.TeacherRight();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_powers"), () => ShowPowersEquip());
	}
	
	private void ShowPowersEquip()
	{
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_power_equip"), () => CheckForTutorialEnding());
	}

	private void OnPowerSlotEquipChanged(ISlot<SpecialPowerDefinition> slot, SpecialPowerDefinition power)
	{
		// A null EquippedContent, as from an unequip, is ignored, so only a real equip continues
		// the chain.
		if (!hasEquippedAPower && slot.EquippedContent != null)
		{
			hasEquippedAPower = true;
			ShowExtraSlots();
		}
	}

	private void ShowExtraSlots()
	{
		controllerBaseNavigation.HandleCancel();

		SpecialPowerSlotsPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
		// This uses the second spawned power slot, so the panel needs at least two.
		RectTransform slots = ((Component)panel.SpawnedItems[1]).GetComponent<RectTransform>();

		teacherBubble.Show();
		teacherBubble.MoveTo(slots.position);
		teacherBubble.TeacherRight();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_extraslots"), () => ShowItems());

	}

	private void ShowItems()
	{
		controllerBaseNavigation.HandleCancel();

		BaseSlotsPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>();
		var slot = ((Component)panel.SpawnedItems[0]).GetComponent<RectTransform>();

		teacherBubble.MoveTo(slot.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_items"), () => ShowItemsEquip());
	}

	private void ShowItemsEquip()
	{
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_item_equip"), () => CheckForTutorialEnding());
	}

	private void OnItemSlotEquipChanged(ISlot<BaseItemDefinition> slot, BaseItemDefinition item)
	{
		if (!hasEquippedAnItem && slot.EquippedContent != null)
		{
			hasEquippedAnItem = true;
			ShowUpgrades();
		}
	}

	private void ShowUpgrades()
	{
		controllerBaseNavigation.HandleCancel();
		teacherBubble.Show();
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.MoveToCenter();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_upgrade"), () => ShowWeapons());
	}
	
	private void ShowWeapons()
	{
		controllerBaseNavigation.HandleCancel();

		CharacterPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
		RectTransform weapon = ((Component)panel.SpawnedItems[0]).GetComponent<RectTransform>();

		teacherBubble.TeacherGoLeft();
		teacherBubble.MoveTo(weapon.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_weapons"), () => CheckForTutorialEnding());
	}

	private void OnSurvivorWeaponChanged(WeaponInstance weapon)
	{
		// A null weapon is ignored. This path goes straight to CheckForTutorialEnding, so a weapon
		// equip before the other two just closes any open hint.
		if (!hasEquippedAWeapon && weapon != null)
		{
			hasEquippedAWeapon = true;
			CheckForTutorialEnding();
		}
	}

	private void CheckForTutorialEnding()
	{
		// For example, with a power and an item equipped but no weapon, clicking the weapons hint
		// closes. A later weapon equip then sets the last flag and shows the start-mission hint.
		if (hasEquippedAPower && hasEquippedAnItem && hasEquippedAWeapon)
		{
			ShowStartMission();
		}
		else
		{
			Close();
		}
	}

	private void ShowStartMission()
	{
		controllerBaseNavigation.HandleCancel();
		// Add some delay to reset the cursor position
		DOVirtual.DelayedCall(0.1f, delegate
		{
			// The start button is looked up inside the delayed call, after HandleCancel has taken
			// effect.
			RectTransform startGame = FindObjectOfType<StartButton>().GetActiveButton().GetComponent<RectTransform>();

			teacherBubble.Show();
			teacherBubble.TeacherGoLeft();
			teacherBubble.MoveTo(startGame.position);
			teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base2_next_mission"), () => Close());
		});
	}

}
