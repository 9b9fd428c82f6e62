/*
 * Bullet that damages what it hits on the masked layers. On a StupidEnemy that has EntityBuffs, it
 * also adds a movement-speed buff of amount 0 for freezeDuration seconds and shows a freeze
 * effect. ShootBullet stores motion and damage on the AbstractBullet base, then Update checks the
 * range and FixedUpdate moves the bullet.
 */
using DG.Tweening;
using UnityEngine;

public class IceBullet : AbstractBullet, IShootable, IDamageTypable
{
    public Damage Damage => damage;
    public DamageType DamageType => damage.damageType;

    [SerializeField]
    private float freezeDuration;

    [SerializeField]
    private GameObject freezeEffect;

    [SerializeField]
    private LayerMask mask;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        
        Collider2D myCollider = GetComponent<Collider2D>();
        // Null entries in the ignore list are skipped before calling Physics2D.IgnoreCollision.
        foreach (var ignco in ignoreColliders)
        {
            if (ignco != null)
            {
                Physics2D.IgnoreCollision(myCollider, ignco);
            }
           
        }
        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        isShot = true;
        maxDistanceToTravel = maxRange;
        // Nudges the bullet 0.1 units along the damage's direction rather than dir, in local
        // space.
        this.gameObject.transform.Translate(damage.direction * 0.1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Triggers that occur before ShootBullet has run are ignored.
        if(!isShot) return;

        // Bit test: the collider's layer bit must be set in mask.
        if(((1 << collision.gameObject.layer) & mask) == 0) return;

        var damagable = collision.GetComponent<IDamagable>();
        damagable?.DealDamage(damage);

        var enemy = damagable as StupidEnemy;
        if(enemy == null)
        {
            return;
        }

        var buff = enemy.GetComponent<EntityBuffs>();
        if(buff == null)
        {
            return;
        }

        // The buff is keyed by this bullet, which is the same key that RemoveBuff uses after the
        // delay.
        buff.BuffAccounting.AddBuff(this, (int)BuffType.MovementSpeed, 0);

        //instantiate feedback effect
        var feedback = Instantiate(freezeEffect, enemy.transform);
        Destroy(feedback, freezeDuration);
        // DOVirtual schedules the removal on its own timer, and the feedback object is destroyed
        // after the same duration.
        DOVirtual.DelayedCall(freezeDuration, () => 
        {
            buff.BuffAccounting.RemoveBuff(this, (int)BuffType.MovementSpeed);
        });

    }
    
    void Update()
    {
        checkDistanceTraveled();
    }
    void FixedUpdate()
    {
        moveBullet();
    }
}
