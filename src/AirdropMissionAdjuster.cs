/// <summary>
/// Before a mission starts, this tells the loot crate spawner to drop a crate during this wave.
/// </summary>
public class AirdropMissionAdjuster : AbstractMissionAdjuster {
    public override void Adjust() {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>().SpawnCrateThisWave = true;
    }
}
