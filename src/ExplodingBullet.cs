/*
 * Explodes on spawn with radius 1.25 for the weapon's damage, credited to its character as
 * explosive damage.
 */
using UnityEngine;

public class ExplodingBullet : MonoBehaviour, ISpawnedByBulletModifier
{
    private Explodable explodable;

    public void ModifyForWeapon(WeaponInstance weapon, IDamagable a, int damageID = 0)
    {
        // The damage ID comes from the spawning mod, which ignores damage tagged with it, so this
        // explosion spawns nothing further.
        Damage damage = new Damage()
        {
            damage = weapon.Damage,
            isCrit = false,
            origin = weapon.Character.Position,
            dealer = weapon.Character,
            damageType = DamageType.Explosive,
            damageID = damageID
        };
        
        explodable = GetComponent<Explodable>();
        explodable.Explode(1.25f, (int) weapon.Damage, weapon.Character, damage);
    }
}
