/*
 * Sets the sibling ApplyDamageWhileActive's per-second damage from the weapon; for example, weapon
 * damage 20 with multiplier 0.5 gives 10 per second.
 */
using UnityEngine;

public sealed class ApplyWeaponDamage : MonoBehaviour, ISpawnedByBulletModifier
{
    private ApplyDamageWhileActive damager;
    [SerializeField] private float weaponDamageMultiplier;

    public void ModifyForWeapon(WeaponInstance weapon, IDamagable a, int damageID = 0)
    {
        damager = GetComponent<ApplyDamageWhileActive>();
        damager.DamagePerSecond = weapon.Damage * weaponDamageMultiplier;
    }
}
