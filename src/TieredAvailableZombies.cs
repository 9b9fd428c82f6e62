/*
 * Asset holding a fixed array of zombie spawn entries, exposed read-only.
 */
using UnityEngine;

public class TieredAvailableZombies : ScriptableObject
{
    [SerializeField] private ZombieSpawn[] availableZombies;

    public ZombieSpawn[] AvailableZombies => availableZombies;
}
