/*
 * Grants starting scrap and sets a scrap reload cost on team survivors' weapons. Tracked survivors
 * are kept in a set. Each one's WeaponChanged event writes scrapCost onto the new weapon, and the
 * damage handler stops tracking a survivor once it is completely damaged. Disable unhooks
 * SurvivorAdded and every tracked survivor's WeaponChanged, then empties the set.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Daily;

public class ReloadingCostsScrapDailyMod : AbstractDailyGameModifier
{
    [SerializeField] private int startingScrap;
    [SerializeField] private int scrapCost;

    /// <summary>
    /// Survivors that are currently hooked, so Disable can unhook them and duplicate adds are
    /// ignored.
    /// </summary>
    private HashSet<CharacterBehaviour> characters = new HashSet<CharacterBehaviour>();
    private SurvivorManager survivorManager;

    public override string Description => string.Format(Loca.Get(this.description), scrapCost);

    public override void ActivateModifier()
    {
        GameBalance.Instance.PartsBalance.AddAmount(startingScrap);

        survivorManager = FindObjectOfType<SurvivorManager>();
        survivorManager.SurvivorAdded += SurvivorAdded;
        // Survivors alive at activation go through the same path as later ones, so both are
        // tracked the same way.
        foreach (var c in survivorManager.AliveSurvivorsInTeam)
        {
            SurvivorAdded(c);
        }
    }

    public override void DisableModifier()
    {
        if (survivorManager != null)
        {
            survivorManager.SurvivorAdded -= SurvivorAdded;
        }

        if (characters != null)
        {
            foreach (var c in characters)
            {
                if (c != null)
                {
                    c.Character.Stats.WeaponChanged -= WeaponChanged;
                }
            }
            
            characters.Clear();
        }
    }
    
    private void SurvivorAdded(CharacterBehaviour character)
    {
        // A survivor already in the set is skipped, so its handlers are not subscribed twice when
        // it is both alive at activation and reported by SurvivorAdded.
        if (characters.Contains(character))
        {
            return;
        }
        
        characters.Add(character);
        // Only weapons set after this point get the cost; a weapon the survivor already holds is
        // not changed here.
        character.Character.Stats.WeaponChanged += WeaponChanged;
        character.ReceivedDamage += CharacterDamaged;
    }

    private void WeaponChanged(WeaponInstance weapon)
    {
        if (weapon != null)
        {
            weapon.ScrapReloadCost = scrapCost;
        }
    }

    private void CharacterDamaged(IDamagable damagable, Damage damage)
    {
        if (!damagable.IsCompletelyDamaged) return;

        // The cast yields null for damagables that are not characters, leaving nothing to unhook.
        var character = damagable as CharacterBehaviour;
        if (character != null)
        {
            character.ReceivedDamage -= CharacterDamaged;
            character.Character.Stats.WeaponChanged -= WeaponChanged;
            characters.Remove(character);
        }
    }
}
