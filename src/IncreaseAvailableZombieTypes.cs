/*
 * Run modifier that adds a fixed amount to the AvailableZombieManager's AmountForIterations on
 * activation; disabling leaves the value unchanged.
 */
using UnityEngine;

public class IncreaseAvailableZombieTypes : AbstractRunModifier
{
    [SerializeField]
    int amount;
    public override void ActivateModifier()
    {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>().AmountForIterations += amount;
    }

    public override void DisableModifier()
    {
    }
}
