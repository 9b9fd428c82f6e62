/*
 * Stores the weapon instance on Apply and changes nothing else. The damage handler and Detach have
 * empty bodies.
 */
using UnityEngine;

public class LegendaryMod : IWeaponMod
{
    WeaponInstance myWeapon;

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
    }

    private void onDamageDealt(IDamagable damagable, Damage damage)
    {
    }

    public void Detach(WeaponInstance instance)
    {
    }
}
