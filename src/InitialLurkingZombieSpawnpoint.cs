/*
 * Marks a place where lurking zombies may spawn within spawnRadius, used only while IsActive is
 * true.
 */
using UnityEngine;

public class InitialLurkingZombieSpawnpoint : MonoBehaviour
{
    [SerializeField] private bool            isActive = true;
    [SerializeField] private float           spawnRadius;
    public                   bool IsActive { get => isActive; set => isActive = value; }
    public                   float SpawnRadius { get => spawnRadius; }
}
