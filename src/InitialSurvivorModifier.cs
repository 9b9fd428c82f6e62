/*
 * Run modifier that lowers the InitialSurvivorSpawner's starting survivor count by a fixed amount
 * when a spawner exists; disabling does not restore the count.
 */
using UnityEngine;

public class InitialSurvivorModifier : AbstractRunModifier
{
    [SerializeField]
    private int reduceAmount;

    public override void ActivateModifier()
    {
        var spawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<InitialSurvivorSpawner>();
        if(spawner != null)
        {
            spawner.InitialSurvivorCount -= reduceAmount;
        }
    }

    public override void DisableModifier()
    {
    }
}
