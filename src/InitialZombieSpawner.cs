/*
 * Scatters a first set of zombies at random points across a map RectTransform's world bounds when
 * the spawner raises PreparationComplete. It tries to keep them outside a free radius around the
 * truck spawn reported by MapGenerationCoordinator. The count is scaled by tutorial state, threat
 * level and map size. Clearing InitialSpawnsActive, which Start sets to true, suppresses the
 * spawn. The retry loop reads truckSpawn.position, so SurvivorSpawnDetermined has to supply it
 * before PreparationComplete fires.
 */
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine;

public class InitialZombieSpawner : MonoBehaviour
{
    [SerializeField] private float freeRadiusAroundTruckSpawn = 7f;

    [SerializeField] private RectTransform map;

    [SerializeField] private int numberOfZombies;

    public int NumberOfZombies {
        get => numberOfZombies;
        set => numberOfZombies = value;
    }
    public bool InitialSpawnsActive { get; set; }

    [SerializeField] private ProgressBasedZombieSpawner spawner;

    private Transform truckSpawn;

    private TutorialManager tutorialManager;

    MapGeneration.MapGenerationCoordinator mapGenCoordinator;

    public RectTransform Map
    {
        get => map;
        set => map = value;
    }

    private void Start()
    {
        tutorialManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TutorialManager>();
        spawner.PreparationComplete += spawnInitialZombies;
        mapGenCoordinator = GameObjectSingleton<MapGeneration.MapGenerationCoordinator>.Instance;
        mapGenCoordinator.SurvivorSpawnDetermined += setTruckSpawn;
        InitialSpawnsActive = true;
    }

    private void OnDestroy()
    {
        if(spawner != null)
            spawner.PreparationComplete -= spawnInitialZombies;
        if(mapGenCoordinator != null)
            mapGenCoordinator.SurvivorSpawnDetermined -= setTruckSpawn;
    }

    private void setTruckSpawn(Transform trans)
    {
        truckSpawn = trans;
    }

    public void spawnInitialZombies(int waveNum)
    {
        if (InitialSpawnsActive == false)
            return;
        //No Zombies?
        if (numberOfZombies <= 0)
            return;
        var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
        var adjustedZombieAmount = numberOfZombies;

        if (mission != null)
            adjustedZombieAmount = (int) (numberOfZombies * (1f + calculateThreatFactorAdjustment(mission)));

        List<Transform> zombies = spawner.SpawnZombies(adjustedZombieAmount);
        Bounds mapBounds = map.GetWorldBounds();
        // The retry budget is shared by all zombies, twice their count in total, not per zombie.
        // For example, 3 zombies get 6 attempts. If the first uses 5, the second gets 1, and the
        // third still gets one because the do-while always runs once, leaving it wherever that
        // sample lands.
        int retries = zombies.Count * 2;
        foreach (var zombieTransform in zombies)
        {
            do
            {
                // Only x and y of the bounds are sampled; the point is then snapped to the nearest
                // pathfinding position.
                var spawnpoint = new Vector2(Random.Range(mapBounds.min.x, mapBounds.max.x),
                    Random.Range(mapBounds.min.y, mapBounds.max.y));
                zombieTransform.position = PathfindingHelper.ClosestPosition(spawnpoint);
                retries--;
            } while (retries > 0 &&
                     Vector2.Distance(zombieTransform.position, truckSpawn.position) < freeRadiusAroundTruckSpawn);
        }
    }

    private float calculateThreatFactorAdjustment(IMapMission mission)
    {
        // During the tutorial, in any state but BusBreakdown, the count drops to about 5 percent,
        // so 20 zombies become 1.
        if (tutorialManager.Active && tutorialManager.currentState != TutorialState.BusBreakdown)
            return -0.95f;
        
        var threatLevelAdjust =  mission.MapSettings.threatLevel switch
        {
            MapThreatLevel.BABY => -0.9f,
            MapThreatLevel.EASY => -0.3f,
            MapThreatLevel.NORMAL => -0.1f,
            MapThreatLevel.HARD => 0.1f,
            MapThreatLevel.INSANE => 0.3f,
            _ => 0f
        };
        
        // The threat adjustment is scaled by map size. For example, BABY (-0.9) on SMALLEST gives
        // -0.225, so 20 zombies become 15.5, truncated to 15. An unlisted size gives 0, which
        // leaves the count unscaled.
        return mission.MapSettings.size switch
        {
            MapSize.SMALLEST => threatLevelAdjust * 0.25f,
            MapSize.SMALL => threatLevelAdjust * 0.5f,
            MapSize.NORMAL => threatLevelAdjust * 1f,
            MapSize.BIG => threatLevelAdjust * 1.2f,
            MapSize.BIGGEST => threatLevelAdjust * 1.3f,
            _ => 0f
        };
    }
}
