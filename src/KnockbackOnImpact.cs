/*
 * Damages and pushes enemies around each impact point of the weapon and spawns an effect there.
 * Apply subscribes DoKnockback to HasHit and Detach removes it. DoKnockback computes the damage
 * and passes it to the public static DamageAndKnockback, which takes all of its settings as
 * arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnockbackOnImpact : IWeaponMod
{
    /// <summary>
    /// A single list shared by all instances receives the overlap results, so no list is allocated
    /// per hit. Only the first hitCount entries belong to the current query.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();
    private readonly ContactFilter2D contactFilter2D;
    private readonly GameObject effectPrefab;
    private readonly float knockbackRadius;
    private KillObserver killObserver;
    private WeaponInstance myWeapon;

    public KnockbackOnImpact(float radius, GameObject effectPrefab, LayerMask layerMask)
    {
        this.knockbackRadius = radius;
        this.effectPrefab = effectPrefab;
        // Starts from a filter with no restrictions, then limits it to the given layers.
        contactFilter2D = new ContactFilter2D().NoFilter();
        contactFilter2D.SetLayerMask(layerMask);
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        myWeapon.HasHit += DoKnockback;
    }

    public void Detach(WeaponInstance instance)
    {
        if (myWeapon != null)
        {
            myWeapon.HasHit -= DoKnockback;
        }
    }

    private void DoKnockback(Vector2 origin)
    {
        // Example: a Punch buff sum of 0.5 scales 20 weapon damage to 30 before CalculatedDamage.
        float buffAmount = 1 + myWeapon.Character.BuffAccounting.ReadBuffSum((int)WeaponBuffs.Punch);
        Damage damageToDeal = myWeapon.AttackExecuter.CalculatedDamage(myWeapon.Damage * buffAmount);
        // Damage reaches half the knockback radius. With a radius of 4, targets within 2 are
        // damaged, and StupidEnemy ones up to 4 away are still pushed.
        DamageAndKnockback(origin, knockbackRadius, knockbackRadius / 2f, effectPrefab, contactFilter2D, overlapCache, damageToDeal);
    }

    public static void DamageAndKnockback(Vector2 origin, float knockbackRadius, float damageRadius, GameObject effectPrefab, ContactFilter2D contactFilter2D, List<Collider2D> overlapCache, Damage damage)
    {
        int hitCount = Physics2D.OverlapCircle(origin, knockbackRadius, contactFilter2D, overlapCache);
        Vector3 origin3D = origin;
        for (int i = 0; i < hitCount; i++)
        {
            Collider2D collider2D = overlapCache[i];
            if (collider2D.TryGetComponent<IDamagable>(out IDamagable damagable))
            {
                // Characters are skipped entirely, so they are neither damaged nor pushed.
                if (!(damagable is CharacterBehaviour))
                {
                    // Squared distances avoid a square root. The distance is measured from the
                    // damagable's Position, and the comparison is strict.
                    if ((damagable.Position - origin3D).sqrMagnitude < damageRadius * damageRadius)
                    {
                        damagable.DealDamage(damage);
                    }

                    if (damagable is StupidEnemy)
                    {
                        EnemyPushEffect.PushTransformFromOrigin(collider2D.transform, origin, 2, 0.66f);
                    }
                }
            }
        }

        // The effect is spawned whether or not anything was hit.
        if (effectPrefab != null)
        {
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(effectPrefab.transform).SetPositionAndRotation(origin, Quaternion.identity);
        }
    }
}
