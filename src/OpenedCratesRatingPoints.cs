/*
 * Counts looted crates. Every crate the spawner reports gets a Looted handler and is remembered in
 * subscribedCrates. A loot adds one to the stored count and drops that crate from the list.
 * StopTracking detaches from the spawner and from any crates still listed.
 */
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(fileName = "OpenedCratesRatingPoints",
    menuName = "ScriptableObjects/RunRating/OpenedCratesRatingPoints", order = 8)]
public class OpenedCratesRatingPoints : AbstractRunRatingPoints
{
    private LootCrateSpawner crateSpawner;
    private RAGameManager gameManager;

    [SerializeField] private int pointsPerCrate;

    public override int Value => Count * pointsPerCrate;

    public override int Count => RunRatingStatsFactory.Instance.LoadStat("looted_crates");

    private readonly List<LootableCrate> subscribedCrates = new List<LootableCrate>();

    public override void StartTracking()
    {
        crateSpawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>();

        if (crateSpawner != null)
            crateSpawner.SpawnedCrate += OnSpawnedCrate;
    }

    private void OnSpawnedCrate(LootableCrate crate)
    {
        crate.Looted += OnLooted;

        subscribedCrates.Add(crate);
    }

    private void OnLooted(ProgressLootable crate)
    {
        RunRatingStatsFactory.Instance.SaveStat("looted_crates", Count + 1);
        // The event passes a ProgressLootable, so it is cast back to match the list entry.
        subscribedCrates.Remove(crate as LootableCrate);
    }

    public override void StopTracking()
    {
        if (crateSpawner != null)
            crateSpawner.SpawnedCrate -= OnSpawnedCrate;


        // Only crates spawned and not yet looted remain in the list here.
        foreach (var crate in subscribedCrates)
        {
            crate.Looted -= OnLooted;
        }
    }
}
