/*
 * Fills a LootableHouse's contained prefabs once in Awake and then removes the component. Basic
 * loot and regular loot are each built from their own spec arrays. Their counts come from
 * serialized amounts, a bonus roll and an optional loot-level increase. An optional ILootModifier
 * replaces LootAmount beforehand, and only after that is the regular loot built.
 */
using RandomNumberGeneration;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class ManualLootableHouseLoot : MonoBehaviour
{
	[SerializeField] private int lootAmount;
	public int LootAmount { get => lootAmount; set => lootAmount = value; }

	[SerializeField] private int basicLootAmount;
	public int BasicLootAmount { get => basicLootAmount; set => basicLootAmount = value; }

	[SerializeField] private int bonusLootAmount;
	[SerializeField] private int bonusBasicLootAmount;
	[SerializeField] private float probabilityForBonusLoot;
	[SerializeField] private float probabilityForBasicBonusLoot;
	[SerializeField] private bool useLootLevelBasedBonusChance;
	[SerializeField] private bool useLootLevelBasedMultiplicator;
	[SerializeField] private LootSpec[] lootSpecifications;
    [SerializeField] private LootSpec[] basiclootSpecifications;

    private void Awake()
	{
		var lootableHouse = GetComponent<LootableHouse>();
		var modifier = GetComponent<ILootModifier>();

		if (lootableHouse != null)
		{
            // The rare-mission check runs before any loot amount is read.
            var rareModifier = GetComponent<RareMissionModifier>();
            if (rareModifier != null)
            {
                rareModifier.CheckRareModification();
            }

			if (modifier != null)
			{
				LootAmount = modifier.ModifyLoot();
			}
			var containedPrefabs = calculateContainedPrefabs(basiclootSpecifications, BasicLootAmount, bonusBasicLootAmount, probabilityForBasicBonusLoot);
			containedPrefabs.AddRange(calculateContainedPrefabs(lootSpecifications, LootAmount, bonusLootAmount, probabilityForBonusLoot));
			lootableHouse.ContainedPrefabs = containedPrefabs.ToArray();
		}
		// Runs whether or not a LootableHouse was found, so this setup never repeats.
		Destroy(this);
	}

	private List<GameObject> calculateContainedPrefabs(LootSpec[] specs, int lootAmount, int bonusAmount, float bonusProbability)
    {
		if (useLootLevelBasedBonusChance == false)
		{
			// Fixed chance: with probabilityForBonusLoot at 0.25, roughly one house in four gets
			// the bonus amount.
			if(MapGeneration.MapGeneratorRandomInstance.Next(0f, 1f) < bonusProbability)
            {
				lootAmount += bonusAmount;
            }
		}
		else
		{
			var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
			// The chance is the loot level's enum value divided by 10, so a value of 3 gives 0.3.
			if(MapGeneration.MapGeneratorRandomInstance.Next(0f, 1f) < ((int)mission.MapSettings.lootNiveu / 10f))
            {
				lootAmount += bonusAmount;
			}
		}

		if(useLootLevelBasedMultiplicator)
        {
			var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
			// Adds the enum value divided by 5 and truncates the result: 4 plus a value of 7 gives
			// (int)5.4 = 5.
			lootAmount = (int)(lootAmount + (int)mission.MapSettings.lootNiveu / 5f);
		}

		Random lootSpecRandoGenerator = new Random(MapGeneration.MapGeneratorRandomInstance.Next(0, int.MaxValue));

		var containedPrefabs = new List<GameObject>();
		for (int i = 0; i < specs.Length; i++)
		{
			LootSpec spec = specs[i];
			// Guaranteed copies come first and reduce maxSpawns. If they already reach lootAmount,
			// remainingLoot is zero or negative and no random draws happen.
			if (spec.minSpawns > 0)
			{
				for (int minAmount = 0; minAmount < spec.minSpawns; minAmount++)
				{
					containedPrefabs.Add(spec.prefab);
					spec.maxSpawns--;
				}
				specs[i] = spec;
			}
		}

		int remainingLoot = lootAmount - containedPrefabs.Count;
		// Only specs with maxSpawns above zero are drawn; when none is left the loop ends below
		// lootAmount. Since specs are the serialized arrays, the reduced counts remain on them.
		while (remainingLoot > 0 && specs.Any(s => s.maxSpawns > 0))
		{
			// Specs are drawn uniformly by index. An exhausted spec costs only a redraw, so every
			// spec with capacity left is equally likely.
			int index = lootSpecRandoGenerator.Next(0, specs.Length);
			LootSpec spec = specs[index];
			if (spec.maxSpawns > 0)
			{
				containedPrefabs.Add(spec.prefab);
				spec.maxSpawns--;
				specs[index] = spec;
				remainingLoot--;
			}
		}

		return containedPrefabs;
	}

	/// <summary>
	/// A value type, so each changed copy has to be written back into the array.
	/// </summary>
	[Serializable]
	public struct LootSpec
	{
		public GameObject prefab;
		public int maxSpawns;
		public int minSpawns;
	}

}
