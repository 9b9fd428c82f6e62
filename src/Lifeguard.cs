/*
 * Lets the parent character revive a fallen teammate once, at the cost of its own life when that
 * teammate is next hit. Start and SurvivorAdded subscribe a HealthChanged handler for each
 * teammate, kept in cachedActions so the same delegate can be removed later. On a health change,
 * while the parent is visible and autonomous, a teammate at zero health or less without a
 * LIFEGUARD buff is revived. It gets the buff, extra max health, a full heal and a particle
 * effect, and the parent moves to it. The revived teammate's next received damage removes the buff
 * and deals 9999 unblockable damage to the parent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Lifeguard : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private SurvivorManager survivorManager;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each teammate can be subscribed only once.
    /// </summary>
    private readonly Dictionary<CharacterBehaviour, System.Action<float, float>> cachedActions = new Dictionary<CharacterBehaviour, System.Action<float, float>>();
    [SerializeField] private AttachableParticleSystem healRepresentation;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += addNewSurvivor;
        cachedActions.Clear();
        foreach (CharacterBehaviour s in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Where((t) => t != myChar))
        {
            subcribeToCharacter(s);
        }
    }

    private void subcribeToCharacter(CharacterBehaviour s)
    {
        cachedActions.Add(s, (o, n) =>
        {
            if (!myChar.IsVisible || !myChar.Autonomous)
            {
                return;
            }
            TryRessurect(s);
        });
        s.Character.Stats.HealthChanged += cachedActions[s];
    }

    private void addNewSurvivor(CharacterBehaviour survivor)
    {
        subcribeToCharacter(survivor);
    }

    private void unsubscribeChar(CharacterBehaviour s)
    {
        if (cachedActions.TryGetValue(s, out var action))
        {
            // Teammates destroyed since subscribing are skipped, and their stats are not touched.
            if (s == null || s.Equals(null))
            {
                return;
            }
            s.Character.Stats.HealthChanged -= action;
        }
    }

    private void TryRessurect(CharacterBehaviour charToRessurect)
    {
        // A living teammate, or one already carrying the LIFEGUARD buff, is skipped, so each
        // teammate is revived at most once until that buff is removed.
        if (charToRessurect.Character.Stats.CurrentHealth > 0 || charToRessurect.BuffAccounting.ReadBuffSum(Buff_Types.LIFEGUARD) != 0)
        {
            return;
        }

        // Removing the handler first means this teammate cannot trigger another revival.
        unsubscribeChar(charToRessurect);
        charToRessurect.BuffAccounting.AddBuff(this, Buff_Types.LIFEGUARD, 1);
        // Example: a parent at level 3 adds 30 max health before the full heal.
        charToRessurect.Character.Stats.IncreaseMaxHealth(myChar.Character.Stats.Level * 10);
        myChar.transform.position = charToRessurect.transform.position;
        charToRessurect.Character.Stats.SetCurrentHealth(charToRessurect.Character.Stats.MaxHealth);
        charToRessurect.ReceivedDamage += RemoveBuff;
        Instantiate(healRepresentation, charToRessurect.Position, Quaternion.identity).FollowTransform(charToRessurect.transform);
    }

    private void RemoveBuff(IDamagable damagable, Damage damage)
    {
        var character = damagable as CharacterBehaviour;
        if (character == null)
        {
            return;
        }
        character.BuffAccounting.RemoveBuff(this, Buff_Types.LIFEGUARD);
        character.ReceivedDamage -= RemoveBuff;
        myChar.DealDamage(new Damage
        {
            damage = 9999,
            damageType = DamageType.Unblockable
        });
    }

    private void OnDestroy()
    {
        if (survivorManager != null)
        {
            survivorManager.SurvivorAdded -= addNewSurvivor;
        }
        foreach (var survivor in cachedActions.Keys)
        {
            unsubscribeChar(survivor);
        }
    }
}
