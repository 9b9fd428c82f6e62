/*
 * Holds no data; its transforms become the spawn points for zombie spawners on the second tutorial
 * map.
 */
using UnityEngine;

public sealed class TutorialZombieSpawnMarker : MonoBehaviour
{
}
