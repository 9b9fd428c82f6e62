/*
 * Halves each team survivor's max health through a buff keyed to this modifier. The buff is
 * applied to alive survivors at activation and to every survivor added afterwards.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class ReduceStartingMaxHealth : AbstractDailyGameModifier
{
    private SurvivorManager survivorManager;
    
    public override void ActivateModifier()
    {
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;

        survivorManager.SurvivorAdded += reduceMaxHealth;
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            reduceMaxHealth(c);
        }
    }

    private void reduceMaxHealth(CharacterBehaviour c)
    {
        var stats = c.Character.Stats;
        // The buff is minus half the current MaxHealth, using integer division: a MaxHealth of 75
        // gives a -37 buff.
        stats.BuffAccounting.AddBuff(this, (int)BuffType.MaxHealth, -stats.MaxHealth/2);
        stats.IncreaseMaxHealth(0);
    }

    public override void DisableModifier()
    {
        survivorManager.SurvivorAdded -= reduceMaxHealth;
    }
}
