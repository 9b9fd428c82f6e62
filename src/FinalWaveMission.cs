/*
 * These types create and run the final-wave mission, which is offered once enough map pieces are
 * held. The generator draws one seed from the shared random. It passes that seed to a new
 * FinalWaveMission, along with its serialized wave threshold, picture and id. The mission always
 * uses an INSANE, LOW-loot, NORMAL-size map built from that seed. On start, it raises the final
 * wave controller's flag only around the call that starts the next wave.
 */
using System;
using UnityEngine;

public class FinalWaveMissionGenerator : ScriptableObject, IMissionGenerator {
    [SerializeField]
    private string missionId;
    public string MissionId => missionId;

    [SerializeField]
    private int minAvailableWave;

	[SerializeField]
	private Sprite picture;

    public IMission GenerateMission(RandomNumberGeneration.Random random, int day, float progress, IMission[] chosenMissions)
    {
        // This consumes one draw from the caller's random, so later picks in the same wave list
        // shift if this call is added or removed.
        var randomSeed = random.Next(0, int.MaxValue);
        return new FinalWaveMission(minAvailableWave, randomSeed, picture, MissionId);
    }
}

public class FinalWaveMission : IMission, IMapMission, INeedsOpenGateMission, ILockableMission {
    private int seed;
    private readonly int minAvailableWave;

	public FinalWaveMission(int _minAvailableWave, int seed, Sprite picture, string id)
    {
        this.seed = seed;
        minAvailableWave = _minAvailableWave;
		Picture = picture;
		MissionId = id;
    }

    /// <summary>
    /// A new settings object is built on each read, and only the seed differs between missions.
    /// </summary>
    public MissionMapSettings MapSettings =>  new MissionMapSettings() {
        threatLevel = MapThreatLevel.INSANE,
        lootNiveu = MapLootNiveu.LOW,
        size = MapSize.NORMAL,
        seed = seed,
    };
    public string NameKey => "mission/final_title";
    public string Name => Loca.Get(NameKey);
    public string Description => Loca.Get("mission/final_mission_description");
    public Sprite Picture { get; }
    public string MissionId { get; set; }
    public void StartMission() {
		GameObjectSingleton<FinalWaveController>.Instance.ActivateFinalWave = true;
        RAGameManager.FindInstance().StartNextWave();
		// Clearing the flag straight after means it is set only while this one StartNextWave call
		// runs.
		GameObjectSingleton<FinalWaveController>.Instance.ActivateFinalWave = false;
	}

    /// <summary>
    /// The selection manager rejects a mission that is not activatable and fills its slot again.
    /// </summary>
    public bool Activatable => RAGameManager.FindInstance().WaveInfo.WaveNumber >= minAvailableWave;
}
