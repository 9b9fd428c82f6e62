/*
 * Defines a tiered modifier. When started, it finds every AirstrikeLauncher in the scene and
 * multiplies the Damage on the Airstrike component of each launcher's AirstrikePrefab by
 * damageBoost. When cleaned up, it divides by the same factor.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Modifiers/AirstrikeModifier")]
public class AirstrikedamageModifier : AbstractGameEvent, TieredEvent
{
    [SerializeField] private float damageBoost;
    [SerializeField] private int tier;
    private AirstrikeLauncher[] launchers;
    public int Tier => tier;

    public override void CleanupEvent()
    {
        // This relies on the launchers array filled by StartEvent, so StartEvent has to run before
        // cleanup.
        foreach (var l in launchers)
        {
            var p = l.AirstrikePrefab.GetComponent<Airstrike>();
            if (p != null)
            {
                // Example: with damage 10 and a boost of 1.5, starting gives 15, and cleanup
                // brings it back to (int)(15 / 1.5) = 10.
                p.Damage = (int)(p.Damage / damageBoost);
            }
        }
    }

    void resolveDependencies()
    {
        launchers = FindObjectsOfType<AirstrikeLauncher>();
    }

    public override void StartEvent()
    {
        resolveDependencies();
        modifiyAirstrikes();
    }

    void modifiyAirstrikes()
    {
        foreach (var l in launchers)
        {
            var p = l.AirstrikePrefab.GetComponent<Airstrike>();
            if (p != null)
            {
                p.Damage = (int)(p.Damage * damageBoost);
            }
        }
    }
}
