/*
 * Places hazards once the survivor truck appears on the map. The count of random hazards comes
 * from the selected map mission's threat level and is 0 during the tutorial. Every point with a
 * forced prefab is filled first; random eligible points are then filled without repeats. Eligible
 * points lie at least 4 units from each zombie spawn point and 3 from the survivor spawn point.
 */
using System;
using System.Linq;
using DG.Tweening;
using MapGeneration;
using UnityEngine;
using Random = UnityEngine.Random;

public class HazardManager : MonoBehaviour
{
    private SurvivorTruck mapPreparer;

    private void Awake()
    {
        // Without a truck, this manager never spawns hazards.
        mapPreparer = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        if (mapPreparer != null)
        {
            mapPreparer.OnAppearedOnMap += OnAfterGenerate;
        }
    }

    private void OnAfterGenerate(Vector3 pos)
    {
        SpawnHazards();
    }

    private void OnDestroy()
    {
        if (mapPreparer != null)
        {
            mapPreparer.OnAppearedOnMap -= OnAfterGenerate;
        }
    }

    private void SpawnHazards()
    {
        IMapMission mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;

        // Missions that are not map missions get no hazards at all.
        if (mission == null)
        {
            return;
        }

        int hazardCount = 0;

        // In the tutorial hazardCount stays 0, but forced hazards below are still spawned.
        if (!TutorialManager.Instance.Active)
        {
            // A level not matched here leaves the count at 0; counts are drawn from
            // MapGeneratorRandomInstance, not UnityEngine.Random.
            switch (mission.MapSettings.threatLevel)
            {
                case MapThreatLevel.BABY:
                    hazardCount = 0;
                    break;
                case MapThreatLevel.EASY:
                    hazardCount = MapGeneratorRandomInstance.Next(1, 3);
                    break;
                case MapThreatLevel.NORMAL:
                    hazardCount = MapGeneratorRandomInstance.Next(3, 5);
                    break;
                case MapThreatLevel.HARD:
                    hazardCount = MapGeneratorRandomInstance.Next(6, 7);
                    break;
                case MapThreatLevel.INSANE:
                    hazardCount = MapGeneratorRandomInstance.Next(8, 10);
                    break;
            }
        }


        Transform[] zombieSpawns = FindObjectOfType<ProgressBasedZombieSpawner>().SpawnPoints;
        Transform truckSpawn = MapGenerationCoordinator.Instance.SurvivorSpawnPoint;

        var spawnPoints = FindObjectsOfType<HazardSpawnPoint>().ToList();
        var spots = spawnPoints.Where(s =>
        {
            Vector3 position = s.transform.position;
            return zombieSpawns.All(z => Vector3.Distance(position, z.position) >= 4f &&
                                         Vector3.Distance(position, truckSpawn.transform.position) >= 3f);
        }).ToList();

        var forcedHazards = spawnPoints.Where(t => t.hasAForcedPrefab).ToList();
        // Forced hazards skip the distance filter and are removed from spots, so the random pass
        // cannot put a second hazard on them.
        foreach (HazardSpawnPoint f in forcedHazards)
        {
            f.SpawnForcedHazard();
            spots.Remove(f);
        }

        for (int i = 0; i < hazardCount; i++)
        {
            int spotCount = spots.Count;
            if (spotCount == 0)
            {
                break;
            }

            // Each chosen spot is removed so no point is used twice; the loop stops early once
            // spots run out.
            var spot = spots[MapGeneratorRandomInstance.Next(0, spotCount)];
            spot.SpawnHazard();
            spots.Remove(spot);
        }
    }
}
