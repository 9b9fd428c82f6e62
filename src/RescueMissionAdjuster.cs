/// <summary>
/// Before a mission starts, this makes the survivor loot spawner force a survivor to appear.
/// </summary>
public class RescueMissionAdjuster : AbstractMissionAdjuster {
	public override void Adjust()
	{
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorLootSpawner>().ForceSurvivor = true;
	}
}
