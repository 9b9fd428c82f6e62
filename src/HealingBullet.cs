/*
 * A healing projectile. ShootBullet stores the heal payload and target, and after 0.2 seconds the
 * bullet jumps onto the target's position, taking its trail along. A collision with that target
 * heals it by the payload's damage value and destroys the bullet; collisions with other objects
 * are ignored.
 */
using DG.Tweening;
using UnityEngine;

public class HealingBullet : AbstractBullet
{
    public Damage Damage => damage;
    public DamageType DamageType => damage.damageType;

    private CharacterBehaviour target;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange,
                            CharacterBehaviour cTarget)
    {
        foreach (Collider2D c in ignoreColliders)
        {
            if (c != null)
            {
                ignoreCollision(c);
            }
        }

        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        isShot = true;
        maxDistanceToTravel = maxRange;
        target = cTarget;

        clearTrail();
        trailNeedsRefreshing = false;

        // The third argument makes the 0.2-second delay ignore Time.timeScale.
        DOVirtual.DelayedCall(0.2f, moveToTarget, true);
    }

    protected override void doAwake()
    {
        var position = myTransform.position;
        myTransform.position = position;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        onCollisionDetected(other.collider);
    }

    private void onCollisionDetected(Collider2D collider)
    {
        if (!isShot)
        {
            return;
        }

        CharacterBehaviour found = collider.GetComponent<CharacterBehaviour>();

        if (found != target)
        {
            return;
        }

        // Reached only when the collider has no CharacterBehaviour and there is no target; the
        // bullet is then removed without healing.
        if (found == null)
        {
            destroy();
            return;
        }

        found.Character.Stats.Heal(Damage.damage);
        destroy();
    }

    private void Update()
    {
        // Decremented by elapsed seconds, so maxDistanceToTravel works as a lifetime rather than a
        // distance.
        maxDistanceToTravel -= Time.deltaTime;
        if (maxDistanceToTravel <= 0)
        {
            destroy();
        }
    }

    protected void moveToTarget()
    {
        if (!isShot)
        {
            return;
        }
        myTransform.position = target.transform.position;
        if (myTrailTransform == null)
        {
            return;
        }
        myTrailTransform.position = myTransform.position;
    }
}
