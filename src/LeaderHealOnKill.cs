/*
 * Character boost that heals the chosen character by a fixed amount whenever the KillObserver
 * reports a kill dealt by that character.
 */
using UnityEngine;

public class LeaderHealOnKill : AbstractCharacterBoostEffect
{
    [SerializeField]
    int amount;

    [SerializeField]
    private string description;
    public override string Description => string.Format(Loca.Get(description), amount.ToString());

    /// <summary>
    /// Holds the latest character passed to ActivateBoostForCharacter.
    /// </summary>
    CharacterBehaviour currentCharacter;

    KillObserver killObserver;

    public override void ActivateBoostForCharacter(CharacterBehaviour character)
    {
        currentCharacter = character;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        // Each activation adds another subscription, and each DisableBoostForCharacter call
        // removes one.
        killObserver.DestroyedDamagable += OnDestroyedDamagable;
    }

    private void OnDestroyedDamagable(IDamagable damagable, IDamageDealer dealer)
    {
        if (currentCharacter != null)
        {
            // A reference comparison, so the dealer must be this CharacterBehaviour itself.
            if (dealer == currentCharacter)
            {
                currentCharacter.Character.Stats.Heal(amount);
            }
        }
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character)
    {
        // currentCharacter is kept after disabling; only the event subscription is dropped.
        if(killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnDestroyedDamagable;
        }
    }
}
