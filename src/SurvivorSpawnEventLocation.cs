using UnityEngine;

/// <summary>
/// Sealed component with no members; it has no effect beyond being attached.
/// </summary>
public sealed class SurvivorSpawnEventLocation : MonoBehaviour
{
}
