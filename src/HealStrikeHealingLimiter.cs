/*
 * Caps live heal strikes at the launcher's BombCount in first-in, first-out order. When the cap is
 * reached, registering a strike first force-destroys and drops the oldest one; deregistering
 * removes an entry if present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealStrikeHealingLimiter : MonoBehaviour
{
    [SerializeField]
    private AirstrikeLauncher launcher;

    private List<DestroyAfterDuration> registeredHealstrikes = new List<DestroyAfterDuration>();

    public void RegisterHealStrike(DestroyAfterDuration destroyer)
    {
        if (registeredHealstrikes.Count >= launcher.BombCount)
        {
            // With BombCount 3 and three strikes registered, a fourth destroys the first and
            // leaves the newest three.
            registeredHealstrikes[0].ForceDestroy();
            registeredHealstrikes.RemoveAt(0);
        }

        registeredHealstrikes.Add(destroyer);
    }

    public void DeregisterHealStrike(DestroyAfterDuration destroyer)
    {
        if (registeredHealstrikes.Contains(destroyer))
        {
            registeredHealstrikes.Remove(destroyer);
        }
    }
}
