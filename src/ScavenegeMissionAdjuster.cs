/*
 * Before a mission starts, the adjuster passes the serialized minimum and maximum factors to the
 * lootable house spawner as a two-element array, minimum first.
 */
using UnityEngine;

public class ScavenegeMissionAdjuster : AbstractMissionAdjuster {
	[SerializeField]
	private float minSpawnAdjustFactor;
	[SerializeField]
	private float maxSpawnAdjustFactor;
	public override void Adjust()
	{
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootableHouseSpawner>().AdditionalHouseMultiplierFactorMinMax = new[]{ minSpawnAdjustFactor, maxSpawnAdjustFactor};
	}
}
