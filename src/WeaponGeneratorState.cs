/*
 * Hands out one random generator per rarity, all seeded from the selected map mission's seed, and
 * discards them whenever a new mission is selected. Each rarity thus draws its own repeatable
 * sequence for a given mission, unaffected by draws for other rarities. Cleanup must be called to
 * unsubscribe from the game manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponGeneratorState
{
	private RAGameManager gameManager;
	private int missionSeed;
	private readonly Dictionary<Rarity, RandomNumberGeneration.Random> generators = new Dictionary<Rarity, RandomNumberGeneration.Random>();

	public WeaponGeneratorState()
	{
		RegisterGameManager();
	}

	private void RegisterGameManager()
	{
		// Unsubscribes first, so registering again never adds the handler twice.
		Cleanup();
		gameManager = RAGameManager.FindInstance();
		if (gameManager != null)
		{
			gameManager.OnMissionSelected += OnMissionSelected;
		}
	}

	public void Cleanup()
	{
		if (gameManager != null)
		{
			gameManager.OnMissionSelected -= OnMissionSelected;
		}
	}

	private void OnMissionSelected()
	{
		// We must reset the random generators in order to keep unique weapons between missions
		generators.Clear();
		if (gameManager == null)
		{
			return;
		}

		var mapMission = gameManager.MissionManager.SelectedMission as IMapMission;
		if (mapMission == null)
		{
			return;
		}

		// A mission that is not a map mission leaves the previous seed in place.
		missionSeed = mapMission.MapSettings.seed;
	}

	public RandomNumberGeneration.Random GetRandomForRarity(Rarity rarity)
	{
		RandomNumberGeneration.Random generator;
		if (!generators.TryGetValue(rarity, out generator))
		{
			Debug.Log("A random generator was created for " + rarity.Name + " using the seed: " + missionSeed);
			// Created lazily on the first request for that rarity.
			generator = new RandomNumberGeneration.Random(missionSeed);
			generators.Add(rarity, generator);
		}

		return generator;
	}
}
