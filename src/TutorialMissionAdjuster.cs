/*
 * Forces a tutorial layout on the next mission. Adjust pushes fixed map settings and size into map
 * generation. It optionally skips the tile connecting pass, forces a survivor and a loot crate,
 * and sets up fixed objectives. It also stops every progress-based zombie spawner for a day and
 * sets the tutorial state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Tutorial Mission Adjuster")]
public sealed class TutorialMissionAdjuster : AbstractMissionAdjuster {
    [SerializeField] private bool ignoreTileConnectingPass = true;
    [SerializeField] private Vector2Int missionSize;
    [SerializeField] private MapGeneration.TileMapGenSetting mapGenSettings;
    [SerializeField] private ObjectiveList Objectives;
    [SerializeField] private TutorialState forcedState;
    [SerializeField] private bool forceASurvivorMission;
    [SerializeField] private bool forceALootCrate;

    public override void Adjust() {
        // Each FindObjectOfType lookup expects its component to exist in the scene. A missing
        // component throws when it is used.
        FindObjectOfType<AdjustMapToMission>()
            .ForceTileMapSettings(mapGenSettings, missionSize);

        if (ignoreTileConnectingPass) {
            FindObjectOfType<TileMapGenerator>().IgnoreTileConnectingPass = true;
        }

        if (forceASurvivorMission) {
            FindObjectOfType<SurvivorLootSpawner>().ForceSurvivor = true;
        }

        if (forceALootCrate) {
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>().SpawnCrateThisWave = true;
        }

        // With no objective list assigned, the day's objectives are left to the normal system.
        if (Objectives != null) {
            FindObjectOfType<MissionBasedObjectiveSysten>().SetupObjectivesForDay(Objectives);
        }

        foreach (var zombieSpawner in FindObjectsOfType<ProgressBasedZombieSpawner>()) {
            zombieSpawner.DontSpawnForOneDay = true;
        }

        GameObjectSingleton<TutorialManager>.Instance.currentState = forcedState;
    }
}
