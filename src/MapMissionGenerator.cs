/*
 * The generator creates randomized map missions within serialized limits. GenerateMission checks
 * day, progress and an optional availability checker, then rolls for a rare mission. It then picks
 * threat level, loot level and size from lists that widen with progress, derives the grid
 * dimensions from the seed, and may attach a modifier event. Every choice draws from the caller's
 * random in a fixed order, so the same random state gives the same mission. Adding or reordering
 * draws changes every later result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class MapMissionGenerator : ScriptableObject, IMissionGenerator {
	[SerializeField]
	private AbstractMissionAdjuster beforeStartModifier;

	[SerializeField]
	private AbstractAvailabilityChecker availabilityChecker;

	[SerializeField]
	private GameEventProgression gameEventProgression;

	[SerializeField]
	private MapLootNiveu minLootNiveu;

	[SerializeField]
	private MapLootNiveu maxLootNiveu;

	[SerializeField]
	private MapThreatLevel minThreatLevel;

	[SerializeField]
	private MapThreatLevel maxThreatLevel;

	[SerializeField]
	private string missionId;

	public string MissionId => missionId;

	[SerializeField]
	private string nameKey;

	[SerializeField]
	private Sprite[] potentialPictures;

	[SerializeField]
	private float progressAvailableFrom;

	[SerializeField]
	private int dayAvailableFrom;

	public int DayAvailableFrom => dayAvailableFrom;

	[SerializeField]
	private FirstPassTile tileToInject;

	[SerializeField]
	private MapSize[] unsupportedMapSizes;

	[SerializeField]
	private LootLevelProgression lootLevelProgression;

	[SerializeField]
	private float rareChance = 0.01f;

	/// <summary>
	/// This field is shared by every generator. The value -1 means no override, so the serialized
	/// rareChance applies.
	/// </summary>
	public static float RareChanceOverride = -1;

	/// <summary>
	/// This is instance state on the asset and is reset at the start of each GenerateMission call.
	/// </summary>
	private bool isRareMission;

	/// <summary>
	/// The method returns null when the day, progress or availability check fails, and the
	/// selection manager then discards the result.
	/// </summary>
	public IMission GenerateMission(Random random, int day, float progress, IMission[] chosenMissions) {
		if (day < DayAvailableFrom)
			return null;
		if (progress < progressAvailableFrom)
			return null;
		if (availabilityChecker != null && !availabilityChecker.IsAvailable)
			return null;
		isRareMission = false;
		var randomRare = random.NextDouble();
		var rare = RareChanceOverride == -1 ? rareChance : RareChanceOverride;
		// With rareChance 0.01, a draw of 0.004 makes the mission rare and a draw of 0.02 does
		// not.
		if (randomRare <= rare)
			isRareMission = true;
		MissionMapSettings mapSettings;
		// The seed is drawn before the branch, so both paths share it, and it also fixes the grid
		// through RandomMapVector.
		var seed = random.Next(0, int.MaxValue);
		if (isRareMission) {
			// Rare missions ignore progress, the min and max limits and unsupportedMapSizes.
			// Threat is fixed at INSANE and loot at EXTRAORDINARY, and the size is cast from a
			// number drawn by Next(3, 5).
			var size = (MapSize)random.Next(3, 5);
			var mapVector = RandomMapVector(size, seed);
			mapSettings = new MissionMapSettings() {
				threatLevel = MapThreatLevel.INSANE,
				lootNiveu = MapLootNiveu.EXTRAORDINARY,
				size = size,
				sizeVector = mapVector,
				seed = seed,
				isRare = isRareMission
			};
		} else {
			var threatLevels = AvailableDifficultiesInProgress(progress);
			var threatLevel = threatLevels[random.Next(0, threatLevels.Length)];
			var lootLevels = availableLootNiveusForProgress(progress);
			var lootNiveu = lootLevels[random.Next(0, lootLevels.Length)];
			var availableSizes = availableMapSizesInProgress(progress);
			var size = availableSizes[random.Next(0, availableSizes.Length)];
			var mapVector = RandomMapVector(size, seed);
			mapSettings = new MissionMapSettings() {
				threatLevel = threatLevel,
				lootNiveu = lootNiveu,
				size = size,
				sizeVector = mapVector,
				seed = seed,
				isRare = isRareMission
			};
		}
		// Events are filtered by the map's width and height, so the grid must be computed first.
		var pickedModifierEvent = pickModifierEvent(random, progress, mapSettings.sizeVector);
		var pictureIndex = random.Next(0, potentialPictures.Length);
		return GenerateMission(mapSettings, pictureIndex, pickedModifierEvent);
	}

	/// <summary>
	/// This pairs a tile total with the widths that divide it while keeping both sides at least the
	/// size's minimum dimension.
	/// </summary>
	public struct TileAmountWithNumbers
	{
		public int tilesAmount;
		public int[] possibleNumbers;
	}


	/// <summary>
	/// A private random seeded from the argument means the same size and seed always give the same
	/// grid. For SMALL, totals run 9 to 16 with a minimum side of 2. Totals 11 and 13 have no
	/// divisor in range and drop out, while 12 allows widths 2, 3, 4 and 6. Any other size, such as
	/// SMALLEST, uses totals 3 to 7 with a minimum side of 1.
	/// </summary>
	public static Vector2Int RandomMapVector(MapSize size, int seed)
	{
		var random = new Random(seed);
		var min = 3;
		var max = 7;
		var mindimension = 1;
		switch (size)
		{
			case MapSize.SMALL:
				min = 9;
				max = 16;
				mindimension = 2;
				break;
			case MapSize.NORMAL:
				min = 18;
				max = 24;
				mindimension = 3;
				break;
			case MapSize.BIG:
				min = 28;
				max = 34;
				mindimension = 3;
				break;
			case MapSize.BIGGEST:
				min = 40;
				max = 50;
				mindimension = 4;
				break;
		}

		var tileAmounts = new List<int>();
		for (var i = min; i <= max; i++)
		{
			tileAmounts.Add(i);
		}

		var combinations = calculatePossibleCombinations(tileAmounts.ToArray(), mindimension);
		
		// A total is picked first and then a width, so each total is equally likely however many
		// widths it has.
		var combination = combinations[random.Next(0, combinations.Length)];
		var possibleNumbers = combination.possibleNumbers;
		var x = possibleNumbers[random.Next(0, possibleNumbers.Length)];

		// The division is exact because x divides the total. The height is at least mindimension
		// because x is at most total / mindimension. For example, total 12 with x 4 gives a 4 by 3
		// grid.
		return new Vector2Int(x, combination.tilesAmount / x);
	}
	
	
	
	private static TileAmountWithNumbers[] calculatePossibleCombinations(int[] possibleTileAmounts, int mindimension)
	{
		var combinations = new List<TileAmountWithNumbers>();
		foreach (var tileTotal in possibleTileAmounts)
		{
			var possibleNumbers = new List<int>();
			// Candidates run from mindimension to total / mindimension. For 9 with a minimum of 2,
			// that is 2 to 4, and only 3 survives the divisor filter.
			for (var i = mindimension; i <= tileTotal / mindimension; i++)
			{
				possibleNumbers.Add(i);
			}

			var numbersArray = possibleNumbers.Where(n => tileTotal % n == 0).ToArray();

			// Totals with no valid width are left out, so every kept combination has at least one
			// width to pick.
			if (numbersArray.Length > 0)
			{
				combinations.Add(new TileAmountWithNumbers {tilesAmount = tileTotal, possibleNumbers = numbersArray});
			}
		}

		return combinations.ToArray();
	}
	

	/// <summary>
	/// pictureIndex must be a valid index into potentialPictures.
	/// </summary>
	public IMission GenerateMission(MissionMapSettings mapSettings, int pictureIndex, AbstractGameEvent pickedModifierEvent) {
		return new MapMission(nameKey, mapSettings, potentialPictures[pictureIndex], pickedModifierEvent, MissionId, beforeStartModifier,tileToInject);
	}

	/// <summary>
	/// The probability roll happens only when a progression is set, so a generator without one
	/// consumes one fewer draw.
	/// </summary>
	private AbstractGameEvent pickModifierEvent(Random random, float progress, Vector2Int size) {
		if(gameEventProgression == null)
			return null;
		if (random.NextDouble() >= gameEventProgression.EventProbability)
			return null;
		// The event is a uniform pick from those allowed for this progress and grid.
		var possibleEvents = gameEventProgression.AvailableEvents(progress, size.x, size.y);
		return possibleEvents[random.Next(0, possibleEvents.Length)];
	}

	/// <summary>
	/// Progress 0 gives only the minimum level. Otherwise candidates cluster around the
	/// interpolated level. With min 0, max 4 and progress 0.5, the lerp is 2, which gives 2, 1, 1,
	/// 3 and 4. The set drops the duplicate, and the filter drops anything outside min to max.
	/// </summary>
	public MapThreatLevel[] AvailableDifficultiesInProgress(float progress) {
		if (progress == 0)
			return new[] {minThreatLevel};
		var max = (int) maxThreatLevel;
		var min = (int) minThreatLevel;
		var possibleNumbers = new HashSet<int>();
		var lerp = Mathf.Lerp(min, max, progress);
		possibleNumbers.Add((int)lerp);
		possibleNumbers.Add((int)(lerp - 1));
		possibleNumbers.Add((int)(lerp - 0.2f));
		possibleNumbers.Add((int)(lerp + 1));
		possibleNumbers.Add((int)(lerp + 2));
		return possibleNumbers.Where(i => i <= max && !(i < min)).Cast<MapThreatLevel>().ToArray();
	}

	/// <summary>
	/// NORMAL and SMALL are always offered. BIG is added above progress 0.2, and SMALLEST and
	/// BIGGEST above 0.5. Sizes this generator does not support are then removed.
	/// </summary>
	private MapSize[] availableMapSizesInProgress(float progress) {
		var availableSizes = new List<MapSize> {MapSize.NORMAL, MapSize.SMALL};
		if (progress > 0.2f)
			availableSizes.Add(MapSize.BIG);
		if (progress > 0.5f) {
			availableSizes.Add(MapSize.SMALLEST);
			availableSizes.Add(MapSize.BIGGEST);
		}
		return availableSizes.Except(unsupportedMapSizes).ToArray();
	}

	/// <summary>
	/// Each loot level is repeated Weight times, so a uniform pick from the result is weighted. LOW
	/// with weight 3 and HIGH with weight 1 give LOW three times in four. Levels outside
	/// minLootNiveu to maxLootNiveu are then removed with all their copies.
	/// </summary>
	private MapLootNiveu[] availableLootNiveusForProgress(float progress) {
		var lootLevelWeightedProgressionForProgress = lootLevelProgression.GetWeightedLootLevels(progress);

		var weightedLootLevels = new List<int>();
		foreach (var lootLevel in lootLevelWeightedProgressionForProgress.weightedLootLevels) {
			for (var i = 0; i < lootLevel.Weight; i++) {
				weightedLootLevels.Add((int)lootLevel.lootlevel);
			}
		}
		
		var max = (int) maxLootNiveu;
		var min = (int) minLootNiveu;
		return weightedLootLevels.Where(i => i <= max && !(i < min)).Cast<MapLootNiveu>().ToArray();
	}
}
