/*
 * Pooled physical bullet that flies straight, deals its damage on collision and may pierce through
 * targets. The chance to pierce shrinks with each hit. ShootBullet arms it with the shooter's
 * damage, range and weapon buffs. Each collision then decides from the pierce roll, the locked
 * target and the target type whether the bullet deals damage and whether it continues or is
 * returned to the pool. Bonus damage from weapon buffs and distance fall-off are applied per hit.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Bullet : AbstractBullet, IShootable, IDamageTypable {
    private          float remainingPierceChance;
    [SerializeField]
    private          float pierceOverride = -1f;
    
    public Damage Damage => damage;
    public DamageType DamageType => damage.damageType;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange) {
        foreach (var c in ignoreColliders) {
            if (c != null) {
                ignoreCollision(c);
            }
        }

        // Setting maxDistanceToTravel also resets the distance counter used for fall-off and
        // removal.
        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        isShot = true;
        maxDistanceToTravel = maxRange;
        if (pierceOverride == -1f) {
            remainingPierceChance = WeaponBuffAccounting?.ReadBuffSum(Buff.BonusPierce) ?? 0f;
        } else {
            remainingPierceChance = pierceOverride;
        }
    }

    /// <summary>
    /// Pushes the bullet slightly toward the camera on z so that it draws in front of sprites at z
    /// 0.
    /// </summary>
    protected override void doAwake() {
        var myPos = myTransform.position;
        myPos.z = -0.1f;
        myTransform.position = myPos;
    }
    
    void OnCollisionEnter2D(Collision2D other) {
        // Only the first contact point is used as the spot where a piercing bullet resumes.
        onCollisionDetected(other.collider, other.contacts[0].point);
    }

    private void onCollisionDetected(Collider2D collider, Vector3 contactPos) {
        if (!isShot) {
            return;
        }

        // Anything that cannot take damage, such as walls, ends the bullet.
        if (!collider.TryGetComponent<IDamagable>(out var target)) {
            destroy();
            return;
        }

        bool destroyBullet = true;
        // Rolled once per collision, and the result drives both the locked-target rule and whether
        // the bullet continues.
        bool shouldBulletPierce = this.shouldBulletPierce();


        // While a target is locked, hitting anything else deals damage only if the pierce roll
        // succeeds, and otherwise passes through without damage. Hitting the locked target clears
        // the lock.
        if (specificTarget != null) {
            if (specificTarget != target) {
                destroyBullet = shouldBulletPierce;
            } else {
                specificTarget = null;
            }
        }

        float bonusDamageFromBullet = 0;
        var dmgType = damage.damageType;
        float damageFallOffFactor = DamageFallOff;

        if (WeaponBuffAccounting != null) {
            if (target.RemainingLifePercentage <= 0.5f) {
                bonusDamageFromBullet += damage.damage * WeaponBuffAccounting.ReadBuffSum(Buff.BonusDmgLowLifeTarget);
            }

            // The extra fire hit only applies before fall-off begins, that is within
            // maxDistanceToTravel.
            if (damageFallOffFactor == 0 && WeaponBuffAccounting.ReadBuffSum(Buff.BonusDmgMulti) > 0f) {
                dealFireDamage(target);
            }

            if (target is not StupidEnemy) {
                bonusDamageFromBullet += damage.damage * WeaponBuffAccounting.ReadBuffSum(Buff.NonStupidEnemyBonusDmg);
            }
        }

        // Bonuses are added before fall-off scales the total. Base 20 with a 0.5 low-life bonus
        // gives 30, and at fall-off 0.5 that becomes 15.
        Damage dmg = new Damage {
            damage = (damage.damage + bonusDamageFromBullet) * (1f - damageFallOffFactor),
            damageType = dmgType,
            dealer = damage.dealer,
            isCrit = damage.isCrit,
            origin = damage.origin,
            direction = damage.direction,
            critMulti = damage.critMulti
        };

        if (destroyBullet) {
            target.DealDamage(dmg);
        }

        bool hitPierceableEnemy = target is IPierceable;
        // To continue, the bullet ignores this collider, snaps to the contact point and has its
        // velocity restored by moveBullet. The pierce chance then decays: 0.8 becomes 0.6, then
        // 0.45.
        if (!destroyBullet || (shouldBulletPierce || hitPierceableEnemy)) {
            ignoreCollision(collider);
            myRigid.position = contactPos;
            myRigid.velocity = Vector3.zero;
            myTransform.position = contactPos;
            moveBullet();
            remainingPierceChance *= 0.75f;
            return;
        }

        destroy();
    }

    /// <summary>
    /// Without weapon buffs the bullet never pierces, even with pierceOverride set.
    /// </summary>
    private bool shouldBulletPierce() {
        if (WeaponBuffAccounting == null) {
            return false;
        }

        float pierceChance = remainingPierceChance;

        return pierceChance != 0 && Random.value < pierceChance;
    }

    /// <summary>
    /// A flat fire hit equal to the BonusDmgMulti buff sum, with no crit and independent of the
    /// bullet's own damage.
    /// </summary>
    private void dealFireDamage(IDamagable damagable) {
        Damage dmg = new Damage {
            damage = WeaponBuffAccounting.ReadBuffSum(Buff.BonusDmgMulti),
            damageType = global::DamageType.Fire,
            dealer = damage.dealer,
            origin = damage.origin,
            direction = damage.direction,
        };

        damagable.DealDamage(dmg);
    }

    private void Update() {
        checkDistanceTraveled();
    }
    void FixedUpdate() {
        moveBullet();
    }
}
