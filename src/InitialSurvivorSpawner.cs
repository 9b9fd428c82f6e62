/*
 * Builds the survivor team at the start of a run and gives each one a starting weapon. Start first
 * checks whether the run state has no characters yet, and only then are characters generated into
 * the run state. Weapons are handed out only after SurvivorManager.SpawnSurvivors has turned run
 * characters into scene objects, since weapon assignment walks the manager's alive team. Daily and
 * tutorial runs use fixed skin lists, while other runs pick skins from the non-special pool
 * without repeats, apart from an optional saved start skin. After a new team is equipped, a save
 * is made 0.1 seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class InitialSurvivorSpawner : MonoBehaviour
{
	[SerializeField]
	AbstractScriptableObjectList availableSkins;

	[SerializeField]
	int initialSurvivorCount;

	[SerializeField]
	SaveGameManager saveGameManager;

	[SerializeField]
	AbstractScriptableObjectList startingWeaponList;

	[SerializeField]
	SurvivorManager survivorManager;

	[SerializeField]
	CharacterSkinDefinition[] tutorialSkins;

	[SerializeField]
	Inventory weaponInventory;

	[SerializeField]
	CharacterSkinUnlockPersistency skinUnlockPersistency;

	/// <summary>
	/// When set before Start, this replaces the configured starting list and makes each survivor
	/// draw a random weapon from it instead of cycling.
	/// </summary>
	[NonSerialized, HideInInspector]
	public WeaponTypeSpecification[] OverrideStartingWeapons;

	public int InitialSurvivorCount
	{
		get => initialSurvivorCount;
		set => initialSurvivorCount = value;
	}

	public event Action<CharacterBehaviour[]> SurvivorsSpawnedAndEquippped; 
	
	void Start()
	{
		var noSurvivorsAlive = RunStateFactory.Instance.Characters == null;
		if (noSurvivorsAlive) {
			spawnInitialSurvivors();
		}
		
		survivorManager.SpawnSurvivors();
		
		if (noSurvivorsAlive) {
			spawnAndEquipInitialWeapons();
			DOVirtual.DelayedCall(0.1f, () =>
			{
				saveGameManager.Save();
				saveGameManager.Persist();
			});
		}
	}

	void spawnAndEquipInitialWeapons()
	{
		var weapons = startingWeaponList.Objects<WeaponTypeSpecification>();
		var weaponsOverridden = OverrideStartingWeapons != null;
		
		if (weaponsOverridden) {
			weapons = OverrideStartingWeapons;
		}

		var counter = 0;
		foreach (var characterBehaviour in this.survivorManager.AliveSurvivorsInTeam) {
			if (characterBehaviour.Character.Stats.WeaponItemSlot != null) {
				continue;
			}

			// Without an override, weapons cycle: three unarmed survivors and two weapons give
			// indices 0, 1, 0. counter only grows for survivors that got a weapon, so already
			// armed ones don't shift the cycle.
			var weaponIndex = weaponsOverridden
				? RunStateFactory.Instance.RandomGeneratorForRun.Next(0, weapons.Length)
				: counter % weapons.Length;
			
			var inventoryWeapon = new InventoryWeapon(weapons[weaponIndex], 0, 0);
			weaponInventory.AddToInventory(inventoryWeapon);
			inventoryWeapon.Repair(true);
			inventoryWeapon.Assign(characterBehaviour);
			counter++;
		}

		SurvivorsSpawnedAndEquippped?.Invoke(this.survivorManager.AliveSurvivorsInTeam);
	}
	
	void spawnInitialSurvivors()
	{
		var availableSkinDefinitions = new List<CharacterSkinDefinition>(availableSkins.Objects<CharacterSkinDefinition>());
		// Special skins never enter the random pool, though the saved start skin below is looked
		// up in the full list and may still be one.
		availableSkinDefinitions.RemoveAll((s) => s.IsSpecialSkin);
		
		var initialSurvivorCount = this.InitialSurvivorCount;
		var currentSurvivor = 0;

		if (GameObjectSingleton<DailyModeController>.Instance.Active) {
			currentSurvivor = SpawnDailySurvivors(availableSkinDefinitions, currentSurvivor);
			// Setting the target count to the number already spawned leaves the loop below nothing
			// to do, so daily and tutorial runs get only their fixed skins.
			initialSurvivorCount = currentSurvivor;
		} else if (GameObjectSingleton<TutorialManager>.Instance.Active) {
			currentSurvivor = SpawnTutorialSurvivors(availableSkinDefinitions, currentSurvivor);
			initialSurvivorCount = currentSurvivor;
		}

		var startSkinId = skinUnlockPersistency.StartSkinId;

		for (; currentSurvivor < initialSurvivorCount; currentSurvivor++) {
			CharacterSkinDefinition skin = null;
			
			// Only the first survivor may use the saved start skin; if no skin matches that id, it
			// falls back to a random one.
			if (currentSurvivor == 0 && !string.IsNullOrEmpty(startSkinId)) {
				skin = availableSkins.Objects<CharacterSkinDefinition>().FirstOrDefault(s => s.Id == startSkinId);
			}
			
			if (skin == null) {
				var randomSkinIndex = RunStateFactory.Instance.RandomGeneratorForRun.Next(0, availableSkinDefinitions.Count);
				skin = availableSkinDefinitions[randomSkinIndex];
			}
			
			initializeCharacter(availableSkinDefinitions, skin);
		}
	}

	static int SpawnDailySurvivors(List<CharacterSkinDefinition> availableSkinDefinitions, int currentSurvivor)
	{
		var startSkins = GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.StartSkins;
		return spawnForcedSurvivors(availableSkinDefinitions, currentSurvivor, startSkins);
	}

	int SpawnTutorialSurvivors(List<CharacterSkinDefinition> availableSkinDefinitions, int currentSurvivor)
	{
		var startSkins = tutorialSkins;
		return spawnForcedSurvivors(availableSkinDefinitions, currentSurvivor, startSkins);
	}

	static int spawnForcedSurvivors(List<CharacterSkinDefinition> availableSkinDefinitions, int currentSurvivor, CharacterSkinDefinition[] startSkins)
	{
		foreach (var skin in startSkins) {
			initializeCharacter(availableSkinDefinitions, skin);
			currentSurvivor++;
		}

		return currentSurvivor;
	}

	/// <summary>
	/// Removing the used skin from the pool keeps later random picks from repeating it.
	/// </summary>
	static void initializeCharacter(List<CharacterSkinDefinition> availableSkinDefinitions, CharacterSkinDefinition skin)
	{
		var character = CharacterGenerator.GenerateRandomCharacter(skin);
		RunStateFactory.Instance.AddCharacter(character);
		availableSkinDefinitions.Remove(skin);
	}
}
