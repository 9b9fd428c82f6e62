/*
 * Spawns a first batch of zombies around active lurking spawnpoints once the
 * ProgressBasedZombieSpawner raises PreparationComplete. The handler starts a coroutine that waits
 * three frames. It then scales the configured count by the selected mission's threat level and
 * places each zombie at a random point within a spawnpoint's radius, snapped to the nearest
 * pathfinding position. The public force-spawn methods can also be called directly with their own
 * amount, sight range, spawner and search root.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InitialLurkingZombieSpawner : MonoBehaviour
{
    /// <summary>
    /// Reused result buffer: ForceSpawnZombiesWithResult clears and refills it on every successful
    /// call, so a caller that keeps the returned list sees it change on the next call.
    /// </summary>
    private readonly List<GameObject> tempResultList = new List<GameObject>();
    [SerializeField] private int numberOfZombies;

    [SerializeField] private ProgressBasedZombieSpawner spawner;

    private void Start()
    {
        spawner.PreparationComplete += spawnInitialZombies;
    }

    private void OnDestroy()
    {
        // Unity's null comparison is true for a destroyed spawner, so unsubscribing is skipped
        // during teardown if the spawner is already gone.
        if (spawner != null)
            spawner.PreparationComplete -= spawnInitialZombies;
    }

    private void spawnInitialZombies(int waveNum)
    {
        StartCoroutine(delayedSpawn());
    }

    private IEnumerator delayedSpawn()
    {
        // Three yielded nulls defer the spawn by three frames after PreparationComplete.
        yield return null;
        yield return null;
        yield return null;
        spawn();
    }

    private void spawn()
    {
        var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
        var adjustedZombieAmount = numberOfZombies;

        if (mission != null)
            adjustedZombieAmount = (int) (numberOfZombies * (1f + calculateThreatFactorAdjustment(mission)));

        // The built-in spawn uses a sight range of 5 and a null search parent, so spawnpoints are
        // searched across the whole scene.
        ForceSpawnZombies(adjustedZombieAmount, 5f, spawner, null);
    }

    public void ForceSpawnZombies(int amount, float sightRange, ProgressBasedZombieSpawner _spawner,
        Transform searchParent)
    {
        ForceSpawnZombiesWithResult(amount, sightRange, _spawner, searchParent);
    }

    public List<GameObject> ForceSpawnZombiesWithResult(int amount, float sightRange, ProgressBasedZombieSpawner _spawner,
        Transform searchParent)
    {
        //Spawn zombies and enable them
        List<Transform> zombies = _spawner.SpawnZombies(amount);

        InitialLurkingZombieSpawnpoint[] spawnpoints;
        if (searchParent == null)
        {
            // Only spawnpoints whose IsActive flag is set are candidates; FindObjectsOfType also
            // skips objects that are inactive in the scene.
            spawnpoints = FindObjectsOfType<InitialLurkingZombieSpawnpoint>().Where(t => t.IsActive).ToArray();
        }
        else
        {
            spawnpoints = searchParent.GetComponentsInChildren<InitialLurkingZombieSpawnpoint>().Where(t => t.IsActive)
                .ToArray();
        }

        // With no active spawnpoint the method returns null, and the zombies already created by
        // SpawnZombies keep whatever position they had.
        if (spawnpoints.Length == 0)
            return null;

        tempResultList.Clear();

        foreach (var zombieTransform in zombies)
        {
            // The integer Random.Range excludes its upper bound, so each active spawnpoint is
            // equally likely for each zombie, and several zombies can share one.
            var spawnpoint = spawnpoints[Random.Range(0, spawnpoints.Length)];
            var _spawnPosition = spawnpoint.transform.position +
                                 RandomExtension.RandomPointOnUnitCircle(spawnpoint.SpawnRadius);
            zombieTransform.position = PathfindingHelper.ClosestPosition(_spawnPosition);

            // Only zombies with a StupidEnemy component get the sight range; the others are still
            // placed and returned.
            var zombie = zombieTransform.GetComponent<StupidEnemy>();
            if (zombie != null)
            {
                zombie.TargetUnitSearchRange = sightRange;
            }

            tempResultList.Add(zombieTransform.gameObject);
        }

        return tempResultList;
    }

    private float calculateThreatFactorAdjustment(IMapMission mission)
    {
        // Any threat level not listed yields 0, which leaves the count unchanged.
        return mission.MapSettings.threatLevel switch
        {
            MapThreatLevel.BABY => -0.5f,
            MapThreatLevel.EASY => -0.3f,
            MapThreatLevel.NORMAL => -0.1f,
            MapThreatLevel.HARD => 0.1f,
            MapThreatLevel.INSANE => 0.3f,
            _ => 0f
        };
    }
}
