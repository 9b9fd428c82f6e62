/*
 * Once LootableHouseSpawner finishes, chooses map houses to hold a survivor or a secret night
 * house. Valid houses have a SurvivorHouseLootRepresentation in their composite prefab and lie
 * more than 10 units from the truck spawn; in the tutorial they must also carry a spawn marker.
 * ForceSurvivor prepares one day house whose survivor spawns when it is looted, and a roll seeded
 * from the map then may prepare a night house. OnDoCleanup is raised at the end of every pass,
 * including when no house is valid.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SurvivorLootSpawner : AbstractTruckDistanceBasedSpawner
{

	[SerializeField]
	private SurvivorForLootLevel[] survivorForLootLevels;
	[SerializeField]
	private GameObject foodItem;
	[SerializeField]
	private float secretNightHouseSpawnChance = 0.05f;

	private LootableHouseSpawner houseSpawner;
	private SurvivorForLootLevel selectedSurvivor;

	public bool ForceSurvivor { get; set; }
	public event Action OnDoCleanup;

	protected override void Awake()
	{
		base.Awake();
		houseSpawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootableHouseSpawner>();
		houseSpawner.FinishedSpawning += PrepareSurvivorHouse;
	}

	private void OnDestroy()
	{
		if (houseSpawner != null)
		{
			houseSpawner.FinishedSpawning -= PrepareSurvivorHouse;
		}
	}

	private void PrepareSurvivorHouse()
	{
		var validHouses = FindValidLootlableHouses().ToList();
		if (validHouses.Count == 0)
		{
			OnDoCleanup?.Invoke();
			return;
		}

		if (ForceSurvivor)
		{
			PrepareDayHouse(validHouses);

			if (ForceSurvivor)
			{
				// ForceSurvivor acts once and is cleared after the day house is prepared.
				ForceSurvivor = false;
			}
		}

		// Seeding from the map seed plus 1234 makes the night-house roll repeat for the same map.
		var rand = new RandomNumberGeneration.Random(MapGeneration.MapGeneratorRandomInstance.CurrentSeed + 1234);
		if (rand.NextDouble() < secretNightHouseSpawnChance)
		{
			PrepareNightHouse(validHouses);
		}

		OnDoCleanup?.Invoke();
	}

	private void PrepareDayHouse(List<LootableHouse> lootableHouses)
	{
		PrepareHouse(lootableHouses, null, (r, s, h) => r.DisplaySurvivor(s, h), true);
	}

	private void PrepareNightHouse(List<LootableHouse> lootableHouses)
	{
		PrepareHouse(lootableHouses, (h) => h.SupportsNightHouse, (r, s, h) =>
		{
			h.gameObject.AddComponent<SpecialBuilding>();
			r.DisplayNightLight(h);
		}, false);
	}

	/// <summary>
	/// Draws houses at random without replacement until one passes acceptFilter and returns quietly
	/// if the list runs out. Drawn houses stay removed from the shared list, so the night house can
	/// never be the day house.
	/// </summary>
	private void PrepareHouse(List<LootableHouse> houses, Func<SurvivorHouseLootRepresentation, bool> acceptFilter, Action<SurvivorHouseLootRepresentation, CharacterSkinDefinition, LootableHouse> activationCallback, bool useZombieSpawns)
	{
		SurvivorHouseLootRepresentation currentHouseRepresentation = null;
		LootableHouse currentSelectedHouse = null;

		while (currentHouseRepresentation == null && houses.Count != 0)
		{
			currentSelectedHouse = chooseRandomHouse(houses);
			currentHouseRepresentation = currentSelectedHouse.transform.GetComponentInParent<MapGeneration.CompositePrefab>().GetComponentInChildren<SurvivorHouseLootRepresentation>();
			if (acceptFilter != null && !acceptFilter(currentHouseRepresentation))
			{
				currentSelectedHouse = null;
				currentHouseRepresentation = null;
			}
		}

		if (currentSelectedHouse == null)
		{
			return;
		}

		var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
		selectedSurvivor = survivorForLootLevels.FirstOrDefault(t => t.lootLevel == mission.MapSettings.lootNiveu);
		var currentSelectedSkin = determineSkin(currentSelectedHouse);

		if (useZombieSpawns)
		{
			foreach (var spawn in currentHouseRepresentation.ZombieSpawnPoints)
			{
				spawn.IsActive = true;
			}
		}

		// The skin is fixed now, and the survivor spawns at the door only when the house is
		// looted.
		currentSelectedHouse.Looted += _ => spawnSelectedSurvivor(currentSelectedHouse, currentSelectedSkin);

		var foodItemsToSpawn = new List<GameObject>();
		// The house's contents are replaced by numberOfFood copies of foodItem, e.g. 3 gives three
		// food entries.
		for (int i = 0; i < selectedSurvivor.numberOfFood; i++)
		{
			foodItemsToSpawn.Add(foodItem);
		}

		currentSelectedHouse.ContainedPrefabs = foodItemsToSpawn.ToArray();
		activationCallback(currentHouseRepresentation, currentSelectedSkin, currentSelectedHouse);
	}

	private static LootableHouse chooseRandomHouse(List<LootableHouse> houses)
	{
		var index = MapGeneration.MapGeneratorRandomInstance.Next(0, houses.Count);
		var lootHouse = houses[index];
		// Removing the pick keeps later draws in this pass from repeating it.
		houses.Remove(lootHouse);
		return lootHouse;
	}

	private CharacterSkinDefinition determineSkin(LootableHouse currentSelectedHouse)
	{
		// Outside the tutorial a random free skin is used; in the tutorial the skin comes from the
		// house's marker.
		if (!GameObjectSingleton<TutorialManager>.Instance.Active)
		{
			return SkinSelecterHelper.GetRandomFreeSkin(selectedSurvivor.availableSkins, false);
		}

		return currentSelectedHouse.GetComponentInParent<TutorialHouseSpawnMarker>().CharacterSkin;
	}

	private void spawnSelectedSurvivor(LootableHouse house, CharacterSkinDefinition skin)
	{
		var savior = UnityEngine.Object.Instantiate(selectedSurvivor.SurvivorPrefab, house.DoorPosition, Quaternion.identity).GetComponentInChildren<SurvivorSpawnLoot>();
		savior.SpawnCharacterWithForcedSkin(skin);
	}

	private LootableHouse[] FindValidLootlableHouses()
	{
		// Houses without a survivor representation or within 10 units of the truck spawn are
		// excluded.
		var houses = UnityEngine.Object.FindObjectsOfType<LootableHouse>()
			.Where(t => t.transform.GetComponentInParent<MapGeneration.CompositePrefab>().GetComponentInChildren<SurvivorHouseLootRepresentation>() != null)
			.ToArray()
			.Where(s => Vector2.Distance(s.Position, truckSpawn.position) > 10).ToArray();

		if (GameObjectSingleton<TutorialManager>.Instance.Active)
		{
			houses = houses.Where(t => TutorialHouseSpawnMarker.ContainsMarker(t.GetComponentInParent<MapGeneration.CompositePrefab>().transform, true)).ToArray();
		}

		return houses;
	}
}
