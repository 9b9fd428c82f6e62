/*
 * Turns damage taken by the parent character into healing for its wounded teammates. Start
 * subscribes to the character's ReceivedDamage event and to SurvivorManager.SurvivorAdded, and it
 * registers the survivors who are already alive, so otherSurvivors holds each other teammate once.
 * A teammate is dropped when a hit leaves it completely damaged. Each hit on the parent adds a
 * level-scaled share of the damage to a stored pool. The pool is split evenly among teammates at
 * or below 99% health and paid out in whole units, and what is left carries over to later hits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealOtherSurvivorsOnDamageTaken : MonoBehaviour
{
    [SerializeField] private AbstractCharacterSkill skill;
    private CharacterBehaviour myChar;
    private SurvivorManager survivorManager;

    private readonly HashSet<CharacterBehaviour> otherSurvivors = new HashSet<CharacterBehaviour>();
    private float storedHealing;

    /// <summary>
    /// Skill values are percentages: base 5 and per-level 2 at level 3 give (5 + 6) * 0.01 = 0.11.
    /// </summary>
    private float CurrentBuffPercentage => (skill.SkillBaseValue + skill.SkillPerLevelValue * myChar.Character.Stats.Level) * 0.01f;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.ReceivedDamage += SelfRecievedDamage;
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += OnSurvivorsAdded;
        foreach (var character in survivorManager.AliveSurvivorsInTeam)
        {
            OnSurvivorsAdded(character);
        }
    }

    private void OnDestroy()
    {
        if (myChar != null)
        {
            myChar.ReceivedDamage -= SelfRecievedDamage;
        }
        if (otherSurvivors == null)
        {
            return;
        }
        foreach (var character in otherSurvivors)
        {
            if (character != null)
            {
                character.ReceivedDamage -= OtherSurvivorRecievedDamage;
            }
        }
    }

    private void OnSurvivorsAdded(CharacterBehaviour survivor)
    {
        // The parent itself and already-known survivors are ignored, so no survivor is subscribed
        // twice.
        if (survivor == myChar)
        {
            return;
        }
        if (otherSurvivors.Contains(survivor))
        {
            return;
        }
        otherSurvivors.Add(survivor);
        survivor.ReceivedDamage += OtherSurvivorRecievedDamage;
    }

    private void OtherSurvivorRecievedDamage(IDamagable damagable, Damage damage)
    {
        if (!damagable.IsCompletelyDamaged)
        {
            return;
        }

        var character = damagable as CharacterBehaviour;
        character.ReceivedDamage -= OtherSurvivorRecievedDamage;
        otherSurvivors.Remove(character);
    }

    private void SelfRecievedDamage(IDamagable damagable, Damage damage)
    {
        if (otherSurvivors.Count == 0)
        {
            return;
        }

        // Teammates at 99% health or less count as wounded; when none are wounded, nothing is
        // added to the pool.
        var missingHealthCharacters = otherSurvivors.Count(t => t.RemainingLifePercentage <= .99f);
        if (missingHealthCharacters == 0)
        {
            return;
        }
        var damageTaken = damage.damage;
        storedHealing += damageTaken * CurrentBuffPercentage;
        // Example: a pool of 7.5 with 2 wounded gives RoundToInt(3.75) = 4 each, so 8 is paid out
        // and the pool is left at -0.5.
        var flooredHealing = Mathf.RoundToInt(storedHealing / missingHealthCharacters);
        // Less than half a unit per survivor rounds to 0, so the pool keeps growing until a later
        // hit pushes it over.
        if (flooredHealing <= 0)
        {
            return;
        }
        // Heals only the survivors counted as missing health, matching the split above.
        foreach (var survivor in otherSurvivors)
        {
            if (survivor.RemainingLifePercentage > .99f)
            {
                continue;
            }
            survivor.Character.Stats.Heal(flooredHealing);
            storedHealing -= flooredHealing;
        }
    }
}
