/*
 * Hands part of each hit the weapon's character takes back to the damage dealer. Apply subscribes
 * to the character's ReceivedDamage event and Detach unsubscribes.
 */
using UnityEngine;

public class CounterAttackMod : IWeaponMod
{
    readonly float amount;
    KillObserver killObserver;
    WeaponInstance myWeapon;
    CharacterBehaviour myChar;

    public CounterAttackMod(float value)
    {
        amount = value;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        myChar = myWeapon.Character;

        // With no character nothing is subscribed, and Detach then finds myChar null and does
        // nothing.
        if (myChar == null)
            return;
        myChar.ReceivedDamage += DamagableDamaged;
    }

    private void DamagableDamaged(IDamagable damagable, Damage dmg)
    {
        // Example: with amount 0.5, a 20-point hit sends 10 back, with this character as the
        // dealer. Zero-damage hits and dealers that aren't damagable are ignored.
        if (dmg.dealer is IDamagable && dmg.damage > 0)
        {
            (dmg.dealer as IDamagable).DealDamage(new Damage { damage = dmg.damage * amount, dealer = myChar });
        }
    }

    public void Detach(WeaponInstance instance)
    {
        if (myChar != null)
        {
            myChar.ReceivedDamage -= DamagableDamaged;
        }
    }
}
