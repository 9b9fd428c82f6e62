/*
 * Kills the whole team when any survivor becomes completely damaged, and blacklists the configured
 * skins while active. The damage handler is attached to alive survivors on activation and to each
 * survivor added later. Disable removes the skins and detaches the handler from survivors alive at
 * that time.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Daily;

public class SurvivorChainDeath : AbstractDailyGameModifier
{
    private SurvivorManager survivorManager;
    
    [SerializeField] private BlackListFilter skinFilter;
    [SerializeField] private CharacterSkinDefinition[] skinsToBlacklist;

    public override void ActivateModifier()
    {
        skinFilter.Add(skinsToBlacklist);
        
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
            
        survivorManager.SurvivorAdded += SubscribeToNewChars;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            c.ReceivedDamage += killAllSurvivors;
        }
    }

    public override void DisableModifier()
    {
        skinFilter.Remove(skinsToBlacklist);
        
        survivorManager.SurvivorAdded -= SubscribeToNewChars;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            c.ReceivedDamage -= killAllSurvivors;
        }
    }

    private void killAllSurvivors(IDamagable damaged, Damage damage)
    {
        // Only the hit that completes a survivor's damage starts the chain.
        if (!damaged.IsCompletelyDamaged) return;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            // Survivors that are already completely damaged are skipped; every other one takes
            // 9999 starvation damage. That damage also passes through this handler via the
            // survivor's own subscription.
            if (!c.IsCompletelyDamaged) c.DealDamage(new Damage()
            {
                damage = 9999,
                damageType = DamageType.Starvation,
            });
        }
    }
    
    private void SubscribeToNewChars(CharacterBehaviour survivor)
    {
        survivor.ReceivedDamage += killAllSurvivors;
    }
}
