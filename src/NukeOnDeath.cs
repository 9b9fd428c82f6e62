/*
 * Spawns a nuke whenever a team survivor becomes completely damaged. Activation hooks the damage
 * handler on every alive team survivor, and through SurvivorAdded on each survivor added later.
 * Disable unhooks SurvivorAdded and the survivors that are alive at that time.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class NukeOnDeath : AbstractDailyGameModifier
{
    private SurvivorManager survivorManager;
    [SerializeField] private Nuke nukePrefab;

    public override void ActivateModifier()
    {
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;

        survivorManager.SurvivorAdded += SubscribeToNewChars;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            c.ReceivedDamage += activateNukeOnDeath;
        }
    }

    
    public override void DisableModifier()
    {
        // survivorManager is only set in Activate, so this returns early when Activate never ran.
        if (survivorManager == null) return;
        survivorManager.SurvivorAdded -= SubscribeToNewChars;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            c.ReceivedDamage -= activateNukeOnDeath;
        }
    }

    private void activateNukeOnDeath(IDamagable damagable, Damage a)
    {
        // ReceivedDamage fires on every hit; only the hit that leaves the survivor completely
        // damaged spawns a nuke.
        if (!damagable.IsCompletelyDamaged) return;
        var instance = Instantiate(nukePrefab);
    }
    
    private void SubscribeToNewChars(CharacterBehaviour survivor)
    {
        survivor.ReceivedDamage += activateNukeOnDeath;
    }
}
