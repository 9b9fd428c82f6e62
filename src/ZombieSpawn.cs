using System;

/// <summary>
/// One entry of a spawn table: a zombie type and how many copies of it go into the weighted list.
/// </summary>
[Serializable]
public class ZombieSpawn
{
    public ZombieType ZombieType;
    public int SpawnWeight = 1;
}
