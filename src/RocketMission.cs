/*
 * These types create and start the rocket mission, which is offered once the rocket is ready. The
 * generator draws one seed from the shared random and finds the scene's RocketWorkshop. It passes
 * both to a new RocketMission, along with its serialized threshold, picture and id. Starting this
 * mission starts no wave: it marks the event finished and begins the workshop's takeoff sequence.
 */
using System;
using UnityEngine;

public class RocketMissionGenerator : ScriptableObject, IMissionGenerator {
    [SerializeField]
    private string missionId;
    public string MissionId => missionId;

    [SerializeField]
    private int minAvailableWave;

    [SerializeField]
    private Sprite picture;

    public IMission GenerateMission(RandomNumberGeneration.Random random, int day, float progress, IMission[] chosenMissions)
    {
        var randomSeed = random.Next(0, int.MaxValue);
        // The workshop is looked up when the mission is generated and kept for StartMission.
        RocketWorkshop rocketWorkshop = FindObjectOfType<RocketWorkshop>();
        return new RocketMission(minAvailableWave, randomSeed, picture, MissionId, rocketWorkshop);
    }
}

public class RocketMission : IMission, IMapMission, INeedsOpenGateMission, ILockableMission {
    private int seed;
    private readonly int minAvailableWave;
    private RocketWorkshop rocketWorkshop;

    public RocketMission(int _minAvailableWave, int seed, Sprite picture, string id, RocketWorkshop _rocketWorkshop)
    {
        this.seed = seed;
        minAvailableWave = _minAvailableWave;
		Picture = picture;
		MissionId = id;
		rocketWorkshop = _rocketWorkshop;
    }

    /// <summary>
    /// The settings are rebuilt on each read with fixed values. They set isRare and, unlike the map
    /// generator's settings, no sizeVector.
    /// </summary>
    public MissionMapSettings MapSettings =>  new MissionMapSettings() {
        threatLevel = MapThreatLevel.BABY,
        lootNiveu = MapLootNiveu.LOW,
        size = MapSize.SMALLEST,
        seed = seed,
        isRare = true

    };
    public string NameKey => "mission/mission_rocket";
    public string Name => Loca.Get(NameKey);
    public string Description => "";
    public Sprite Picture { get; }
    public string MissionId { get; set; }
    /// <summary>
    /// MarkEventFinished runs before TakeoffSequence, and StartNextWave is not called here.
    /// </summary>
    public void StartMission() {

        RAGameManager.FindInstance().MarkEventFinished();
        rocketWorkshop.TakeoffSequence();

    }

    /// <summary>
    /// The mission is activatable once the current wave number reaches minAvailableWave.
    /// </summary>
    public bool Activatable => RAGameManager.FindInstance().WaveInfo.WaveNumber >= minAvailableWave;
}
