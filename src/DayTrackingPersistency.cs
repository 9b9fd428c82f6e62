/*
 * Keeps a per-day history of a run and writes it to, and reads it from, an ES3 save file. The
 * history covers missions played, resource totals, newly gained items, powers and weapons, and a
 * copy of the characters. DayTracker feeds it through the Add methods; each one replaces that
 * day's entry, except forced missions, which are appended. Save reduces items, powers and weapons
 * to identifiers or serializable forms. Load clears everything and rebuilds through the same Add
 * methods, resolving identifiers through the lookup lists. RequestInformationForDay and
 * RequestAllDays turn the stored data into packages, each pairing a regenerated mission with that
 * day's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RandomNumberGeneration;
using UnityEngine;

[CreateAssetMenu(menuName = "Persistency/Day-Tracking")]
public class DayTrackingPersistency : ScriptableObject, ISubPersistencyModule
{
	/// <summary>
	/// Save-file keys; Save, Load and Clear all use this same set, so a key added to one must be
	/// handled in the others.
	/// </summary>
	private const string forcedMissionsKey = "daytrack_forcedMission";
	private const string daysToPartsKey = "daytrack_daysToParts";
	private const string daysToFoodKey = "daytrack_daysToFood";
	private const string daysToToolsKey = "daytrack_daysToTools";
	private const string itemsAddedKey = "daytrack_itemsAdded";
	private const string powersAddedKey = "daytrack_powersAdded";
	private const string charactersKey = "daytrack_character";
	private const string weaponsAddedKey = "daytrack_weaponsAdded";


#region Fields

	/// <summary>
	/// Every dictionary below is keyed by day, which DayTracker takes as the wave number at mission
	/// selection.
	/// </summary>
	private readonly Dictionary<int, Character[]> daysToCharacters =
		new Dictionary<int, Character[]>();

	private readonly Dictionary<int, float> daysToParts = new Dictionary<int, float>();

	private readonly Dictionary<int, float> daysToFood = new Dictionary<int, float>();

	private readonly Dictionary<int, float> daysToTools = new Dictionary<int, float>();

	/// <summary>
	/// A day can hold several forced missions, stored as id plus map settings so each mission can
	/// be regenerated rather than serialized whole.
	/// </summary>
	private readonly Dictionary<int, ForcedDayInfo[]> forcedMissions =
		new Dictionary<int, ForcedDayInfo[]>();

	private readonly Dictionary<int, BaseItemDefinition[]> itemsAdded =
		new Dictionary<int, BaseItemDefinition[]>();

	private readonly Dictionary<int, SpecialPowerDefinition[]> powersAdded =
		new Dictionary<int, SpecialPowerDefinition[]>();

	private readonly Dictionary<int, InventoryWeapon[]> weaponsAdded =
		new Dictionary<int, InventoryWeapon[]>();

	[SerializeField]
	private Inventory itemInventory;
	/// <summary>
	/// Lists searched on load to turn saved GUIDs and power ids back into definitions.
	/// </summary>
	[SerializeField]
	private AbstractScriptableObjectList itemLookup;
	[SerializeField]
	private MissionSelectionManager missionManager;
	[SerializeField]
	private RunPersistencyManager persistencyManager;
	[SerializeField]
	private Inventory powerInventory;
	[SerializeField]
	private AbstractScriptableObjectList powerLookup;
	[SerializeField]
	private Inventory weaponInventory;
	[SerializeField]
	private WeaponInventoryPersistency weaponPersistency;

#endregion

#region Public and internal methods

	/// <summary>
	/// Resource and character dictionaries are saved as they are; items, powers and weapons go
	/// through helpers that convert them first.
	/// </summary>
	public void Save(ES3File es3)
	{
		es3.Save<Dictionary<int, ForcedDayInfo[]>>(forcedMissionsKey, forcedMissions);
		es3.Save<Dictionary<int, float>>(daysToPartsKey, daysToParts);
		es3.Save<Dictionary<int, float>>(daysToFoodKey, daysToFood);
		es3.Save<Dictionary<int, float>>(daysToToolsKey, daysToTools);
		es3.Save<Dictionary<int, Character[]>>(charactersKey, daysToCharacters);
		saveItems(es3);
		savePowers(es3);
		saveWeapons(es3);
	}

	public void Load(ES3File es3, float loadedVersion, float currentVersion)
	{
		forcedMissions.Clear();
		daysToParts.Clear();
		daysToFood.Clear();
		daysToTools.Clear();
		itemsAdded.Clear();
		powersAdded.Clear();
		weaponsAdded.Clear();
		daysToCharacters.Clear();

		// A file without the parts key is treated as holding no day-tracking data, and everything
		// stays empty; the other keys are not checked separately.
		if (!es3.KeyExists(daysToPartsKey))
		{
			return;
		}

		loadForcedMissions(es3);
		loadParts(es3);
		loadFoods(es3);
		loadTools(es3);
		loadItems(es3);
		loadPowers(es3);
		loadWeapons(es3);
		loadCharacters(es3);
	}

	/// <summary>
	/// Empties both the in-memory history and the stored keys.
	/// </summary>
	public void Clear(ES3File es3)
	{
		forcedMissions.Clear();
		daysToParts.Clear();
		daysToFood.Clear();
		daysToTools.Clear();
		itemsAdded.Clear();
		powersAdded.Clear();
		weaponsAdded.Clear();
		daysToCharacters.Clear();

		es3.DeleteKey(forcedMissionsKey);
		es3.DeleteKey(daysToPartsKey);
		es3.DeleteKey(daysToFoodKey);
		es3.DeleteKey(daysToToolsKey);
		es3.DeleteKey(itemsAddedKey);
		es3.DeleteKey(powersAddedKey);
		es3.DeleteKey(weaponsAddedKey);
		es3.DeleteKey(charactersKey);
	}

	public DayTrackingInformationPackage[] RequestInformationForDay(int day)
	{
		var result = new List<DayTrackingInformationPackage>(2);
		// A day with no recorded data leaves fields at their defaults: 0 for resources and null
		// for arrays.
		var rawPackage = new DayTrackingInformationPackage();
		daysToParts.TryGetValue(day, out rawPackage.parts);
		daysToFood.TryGetValue(day, out rawPackage.food);
		daysToTools.TryGetValue(day, out rawPackage.tools);
		itemsAdded.TryGetValue(day, out rawPackage.foundItems);
		powersAdded.TryGetValue(day, out rawPackage.foundPowers);
		weaponsAdded.TryGetValue(day, out rawPackage.foundWeapons);
		daysToCharacters.TryGetValue(day, out rawPackage.characters);

		var generators = missionManager.GetAllGenerators;

		// One package is built per forced mission on that day; with none, or none matching a
		// generator, the result is an empty array.
		if (forcedMissions.TryGetValue(day, out var entries))
		{
			foreach (var entry in entries)
			{
				var forcedMissionId = entry.Key;
				var generator = generators.FirstOrDefault(t => t.MissionId == forcedMissionId);

				// Ids with no matching generator are skipped without a package.
				if (generator == null)
				{
					continue;
				}

				switch(generator)
				{
					case MapMissionGenerator mapMissionGenerator:
						// Copying the struct gives each package its own mission field, while its
						// array fields still reference the same arrays as rawPackage; map missions
						// are regenerated from the saved map settings.
						var package = rawPackage;
						package.mission = mapMissionGenerator.GenerateMission(entry.Value, 0, null);
						result.Add(package);
						break;
					case FinalWaveMissionGenerator finalMissionGenerator:
						var newPackage = rawPackage;
						newPackage.mission = finalMissionGenerator.GenerateMission(
							new RandomNumberGeneration.Random(),
							0,
							1f,
							null
						);
						result.Add(newPackage);
						break;
					// Other generators get a package holding only the mission, so its resources,
					// items, powers, weapons and characters stay at their defaults.
					default:
						var forcedPackage = new DayTrackingInformationPackage
						{
							mission = generator.GenerateMission(new RandomNumberGeneration.Random(), day, 1f, null)
						};
						result.Add(forcedPackage);
						break;
				}
			}
		}

		return result.ToArray();
	}

	public List<DayTrackingInformationPackage[]> RequestAllDays(int maximumDay)
	{
		var result = new List<DayTrackingInformationPackage[]>();

		// Days run from 0 to maximumDay - 1; for example, maximumDay 3 returns days 0, 1 and 2,
		// and any of these may be an empty array.
		for (var currentDay = 0; currentDay < maximumDay; currentDay++)
		{
			result.Add(RequestInformationForDay(currentDay));
		}

		return result;
	}


	public void AddForcedMissionForDay(int day, IMission mission)
	{
		var missionId = mission.MissionId;

		// Missions that are not map missions are stored with default map settings.
		var mapSettings = new MissionMapSettings();
		if (mission is IMapMission mapMission)
		{
			mapSettings = mapMission.MapSettings;
		}

		AddForcedMissionForDay(day, missionId, mapSettings);
	}

	private void AddForcedMissionForDay(int day, string missionId,
		MissionMapSettings mapSettings)
	{
		// For example, day 4 holding [A] becomes [A, B] after adding B; a new array is built each
		// time and stored back under the day.
		if (!forcedMissions.TryGetValue(day, out var values))
		{
			values = new ForcedDayInfo[0];
			forcedMissions.Add(day, values);
		}

		values = new List<ForcedDayInfo>(values)
		{
			new ForcedDayInfo(missionId, mapSettings)
		}.ToArray();
		forcedMissions[day] = values;
	}

	/// <summary>
	/// Like the other per-day setters below, a second call for the same day overwrites the first
	/// rather than adding to it.
	/// </summary>
	public void AddPartsForDay(int day, float parts)
	{
		if (daysToParts.ContainsKey(day))
		{
			daysToParts.Remove(day);
		}

		daysToParts.Add(day, parts);
	}

	public void AddFoodForDay(int day, float food)
	{
		if (daysToFood.ContainsKey(day))
		{
			daysToFood.Remove(day);
		}

		daysToFood.Add(day, food);
	}

	public void AddToolsForDay(int day, float tools)
	{
		if (daysToTools.ContainsKey(day))
		{
			daysToTools.Remove(day);
		}

		daysToTools.Add(day, tools);
	}

	public void AddItemsForDay(int day, BaseItemDefinition[] items)
	{
		if (itemsAdded.ContainsKey(day))
		{
			itemsAdded.Remove(day);
		}

		itemsAdded.Add(day, items);
	}

	public void AddPowerForDay(int day, SpecialPowerDefinition[] powers)
	{
		if (powersAdded.ContainsKey(day))
		{
			powersAdded.Remove(day);
		}

		powersAdded.Add(day, powers);
	}

	public void AddWeaponForDay(int day, InventoryWeapon[] weapons)
	{
		if (weaponsAdded.ContainsKey(day))
		{
			weaponsAdded.Remove(day);
		}

		weaponsAdded.Add(day, weapons);
	}

	public void AddCharactersForDay(int day, Character[] characters)
	{
		if (daysToCharacters.ContainsKey(day))
		{
			daysToCharacters.Remove(day);
		}

		// Each character is copied by a JsonUtility round trip, so the stored roster is separate
		// from the objects passed in; skins are then resolved on the copies.
		var newArr = new Character[characters.Length];
		var index = 0;
		foreach (var character in characters)
		{
			var newChar = JsonUtility.FromJson<Character>(JsonUtility.ToJson(character));
			newArr[index] = newChar;
			index++;
		}

		persistencyManager.ResolveCharacterSkins(newArr);

		daysToCharacters.Add(day, newArr);
	}

	private void saveItems(ES3File es3)
	{
		// Items are stored per day as GUID arrays; loadItems maps them back through itemLookup.
		var dict = itemsAdded.ToDictionary(
			kv => kv.Key,
			kv => kv.Value.Select(i => i.GUID)
				.ToArray());

		es3.Save<Dictionary<int, string[]>>(itemsAddedKey, dict);
	}

	private void savePowers(ES3File es3)
	{
		var dict = powersAdded.ToDictionary(
			kv => kv.Key,
			kv => kv.Value.Select(i => i.Id)
				.ToArray());

		es3.Save<Dictionary<int, string[]>>(powersAddedKey, dict);
	}

	private void saveWeapons(ES3File es3)
	{
		var dict = weaponsAdded.ToDictionary(
			kv => kv.Key,
			kv => kv.Value.Select(WeaponInventoryPersistency.ConvertInventoryWeaponToSerialization)
				.ToArray());

		es3.Save<Dictionary<int, InventoryWeaponSerialization[]>>(weaponsAddedKey, dict);
	}

	private void loadForcedMissions(ES3File es3)
	{
		var dict = es3.Load<Dictionary<int, ForcedDayInfo[]>>(forcedMissionsKey);

		foreach (var field in dict)
		{
			foreach (var entry in field.Value)
			{
				// Entries are re-added one at a time, so they are appended to the day in their
				// saved order.
				AddForcedMissionForDay(field.Key, entry.Key, entry.Value);
			}
		}
	}

	private void loadCharacters(ES3File es3)
	{
		var dict = es3.Load<Dictionary<int, Character[]>>(charactersKey);

		foreach (var kv in dict)
		{
			// Loading goes through AddCharactersForDay, so characters are copied and their skins
			// resolved again.
			AddCharactersForDay(kv.Key, kv.Value);
		}
	}

	private void loadWeapons(ES3File es3)
	{
		var dict = es3.Load<Dictionary<int, InventoryWeaponSerialization[]>>(weaponsAddedKey);

		foreach (var kv in dict)
		{
			// Each saved weapon is rebuilt through the weapon persistency before being stored for
			// its day.
			var weapons = kv.Value.Select(
					sw => weaponPersistency.convertSerializedWeaponToInventoryWeapon(sw))
				.ToArray();
			AddWeaponForDay(kv.Key, weapons);
		}
	}

	private void loadPowers(ES3File es3)
	{
		var specialPowers = powerLookup.Objects<SpecialPowerDefinition>();
		var lookup = es3.Load<Dictionary<int, string[]>>(powersAddedKey);

		foreach (var kv in lookup)
		{
			var ids = kv.Value;
			var specialPowerDefinitions = new SpecialPowerDefinition[ids.Length];

			for (var i = 0; i < specialPowerDefinitions.Length; i++)
			{
				// An id not found in the lookup leaves null, which is filtered out below, so an
				// unknown power is dropped from the day instead of stored as null.
				specialPowerDefinitions[i] =
					specialPowers.FirstOrDefault(item => item.Id == ids[i]);
			}

			AddPowerForDay(kv.Key, specialPowerDefinitions.Where(definition => definition != null).ToArray());
		}
	}

	private void loadItems(ES3File es3)
	{
		var items = itemLookup.Objects<BaseItemDefinition>();
		var lookup = es3.Load<Dictionary<int, string[]>>(itemsAddedKey);

		foreach (var kv in lookup)
		{
			var lookupIds = kv.Value;
			var dynamicDefinitions = new BaseItemDefinition[lookupIds.Length];

			for (var i = 0; i < dynamicDefinitions.Length; i++)
			{
				// Same lookup as for powers, by GUID; unmatched entries are dropped below.
				dynamicDefinitions[i] = items.FirstOrDefault(item => item.GUID == lookupIds[i]);
			}

			AddItemsForDay(kv.Key, dynamicDefinitions.Where(definition => definition != null).ToArray());
		}
	}

	private void loadParts(ES3File es3)
	{
		// The resource loaders pass an empty dictionary as the default for a missing key.
		var dict = es3.Load<Dictionary<int, float>>(daysToPartsKey, new Dictionary<int, float>());

		foreach (var day in dict)
		{
			AddPartsForDay(day.Key, day.Value);
		}
	}

	private void loadFoods(ES3File es3)
	{
		var dict = es3.Load<Dictionary<int, float>>(daysToFoodKey, new Dictionary<int, float>());

		foreach (var day in dict)
		{
			AddFoodForDay(day.Key, day.Value);
		}
	}

	private void loadTools(ES3File es3)
	{
		var dict = es3.Load<Dictionary<int, float>>(daysToToolsKey, new Dictionary<int, float>());

		foreach (var day in dict)
		{
			AddToolsForDay(day.Key, day.Value);
		}
	}

#endregion

	/// <summary>
	/// One day's result as returned by RequestInformationForDay: a regenerated mission alongside
	/// that day's recorded totals and gains.
	/// </summary>
	public struct DayTrackingInformationPackage
	{
		public IMission mission;
		public float parts;
		public float food;
		public float tools;
		public BaseItemDefinition[] foundItems;
		public SpecialPowerDefinition[] foundPowers;
		public InventoryWeapon[] foundWeapons;
		public Character[] characters;
	}

	/// <summary>
	/// Serializable pair of mission id (Key) and map settings (Value), so ES3 can store the
	/// forced-mission dictionary.
	/// </summary>
	[Serializable]
	public struct ForcedDayInfo
	{
		public string Key;
		public MissionMapSettings Value;

		public ForcedDayInfo(string id, MissionMapSettings settings)
		{
			Key = id;
			Value = settings;
		}
	}
}
