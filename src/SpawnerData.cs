/// <summary>
/// Holds a ProgressBasedZombieSpawner together with an old frequency and an old amount.
/// </summary>
public struct SpawnerData
{
	public ProgressBasedZombieSpawner Spawner;

	public float OldFrequency;

	public int OldAmount;
}
