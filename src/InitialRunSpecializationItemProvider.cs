/*
 * Gives a freshly started run its starting special powers and base items, then equips them and
 * saves. Start reads the current run specialization and returns early when the power inventory
 * already holds anything, because that means a save was loaded. Powers and items are each chosen
 * by the same precedence: daily mode first, then a random pick, then the specialization's initial
 * list outside the tutorial, where none are given. The chosen entries go into the inventories and
 * fill slots by index. A save follows after a short delay, and then the slot panels refresh.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class InitialRunSpecializationItemProvider : MonoBehaviour
{
	[SerializeField]
	Inventory powerInventory;

	[SerializeField]
	Inventory itemInventory;

	[SerializeField]
	SaveGameManager saveGameManager;

	[SerializeField]
	BaseItemSlotManager itemSlotManager;

	[SerializeField]
	SpecialPowerDefinition initialPower;

	void Start()
	{
		var runSpec = GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization;
		var slotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
		if (powerInventory.EquipablesInInventory.Any()) {
			return; // game was loaded
		}
		// Seeded with the run's current level, so the random power and random item picks repeat
		// for the same level; both picks draw from this one generator, power first.
		var rng = new RandomNumberGeneration.Random(runSpec.CurrentLevel);
		var equipables = new[] {initialPower};
		BaseItemDefinition[] baseItems = { };
		var itemsAlreadyAdded = false;

		if (GameObjectSingleton<DailyModeController>.Instance.Active) {
			equipables = GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.Powers;
		}
		else {
			if (runSpec.randomPower) {
				var possiblePower = RandomEquipableProvider.RandomObject<SpecialPowerDefinition>(runSpec.possiblePowers, rng);
				equipables = new[] {possiblePower};
			}
			else if (!GameObjectSingleton<TutorialManager>.Instance.Active)
			{
				equipables = runSpec.Initials.OfType<SpecialPowerDefinition>().ToArray();
			}
			else if (GameObjectSingleton<TutorialManager>.Instance.Active)
			{
				equipables = new SpecialPowerDefinition[] { };
			}

		}

		if (GameObjectSingleton<DailyModeController>.Instance.Active)
		{
			baseItems = GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.Items;
		}
		else
		{
			if (runSpec.randomItem) {
				baseItems = new [] { RandomEquipableProvider.RandomObject<BaseItemDefinition>(runSpec.possibleItems, rng)};
			}
			else
			if (!GameObjectSingleton<TutorialManager>.Instance.Active)
			{
				// Items are added here with the extra flag set, and itemsAlreadyAdded keeps the
				// loop below from adding them a second time.
				foreach (var scriptableObject in runSpec.Initials)
				{
					if (scriptableObject is BaseItemDefinition baseItemDefinition) {
						itemInventory.AddToInventory(baseItemDefinition, true);
					}
				}

				baseItems = runSpec.Initials.OfType<BaseItemDefinition>().ToArray();
				itemsAlreadyAdded = true;
			}
		}

		for (var i = 0; i < baseItems.Length; i++) {
			var baseItem = baseItems[i];
			if (!itemsAlreadyAdded) {
				itemInventory.AddToInventory(baseItem);
			}
			// Entry i goes to slot i; with two slots and three items, the third stays in the
			// inventory unequipped.
			if (itemSlotManager.Slots.Length > i) {
				var baseItemSlot = itemSlotManager.Slots[i];
				baseItemSlot.Unlock();
				baseItemSlot.Equip(baseItem);
			}
		}

		for (var i = 0; i < equipables.Length; i++) {
			var eqp = equipables[i];
			powerInventory.AddToInventory(eqp);
			if (slotManager.Slots.Length > i) {
				var slot = slotManager.Slots[i];
				slot.Unlock();
				slot.Equip(eqp);
			}
		}
		
		// The save runs 0.1 seconds later rather than immediately, after the equips above.
		DOVirtual.DelayedCall(0.1f, () =>
		{
			saveGameManager.Save();
			saveGameManager.Persist();
		});
		
		var specialPowerSlotsPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
		if (specialPowerSlotsPanel != null) {
			specialPowerSlotsPanel.UpdatePowers();
		}
		
		var baseSlotsPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>();
		if (baseSlotsPanel != null) {
			baseSlotsPanel.UpdateBaseItems();
		}
	}
}
