/*
 * Gives its character a chance to ignore a hit. Before damage, a roll below chance adds a
 * DamageTakenIgnored buff. Once the damage is received, that buff is removed again, so each roll
 * covers just one hit.
 */
using UnityEngine;

public class DamageNegater : MonoBehaviour
{
    private CharacterBehaviour myCharacter;
    [SerializeField] private float chance;

    public float Chance
    {
        get => chance;
        set => chance = value;
    }

    private void OnEnable()
    {
        // Needs a CharacterBehaviour on the same GameObject; OnDisable skips unsubscribing if none
        // was stored.
        myCharacter = GetComponent<CharacterBehaviour>();
        myCharacter.BeforeDamage += ReduceDamage;
        myCharacter.ReceivedDamage += ReceivedDamage;
    }

    private void OnDisable()
    {
        if (myCharacter == null)
        {
            return;
        }

        myCharacter.BeforeDamage -= ReduceDamage;
        myCharacter.ReceivedDamage -= ReceivedDamage;
    }

    private void ReduceDamage(IDamagable damagable, Damage damage)
    {
        // A chance of 0.25 passes for rolls in [0, 0.25); 0 never passes.
        if (Random.Range(0f, 1f) < chance)
        {
            myCharacter.BuffAccounting.AddBuff(this, (int)BuffType.DamageTakenIgnored, 1f);
        }
    }

    private void ReceivedDamage(IDamagable damagable, Damage damage)
    {
        myCharacter.BuffAccounting.RemoveBuff(this, (int)BuffType.DamageTakenIgnored);
    }
}
