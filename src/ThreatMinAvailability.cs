/*
 * Reports availability once the zombie threat level reaches min. The bound is inclusive.
 */
using UnityEngine;

public class ThreatMinAvailability : AbstractAvailabilityChecker
{
    [SerializeField] private int min;

    public override bool IsAvailable => GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel >= min;
}
