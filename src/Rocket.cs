using UnityEngine;

/// <summary>
/// A bullet that explodes where it hits, or where it runs out of range, damaging everything within
/// ExplosionRadius, grown by the weapon's explosion-radius buff.
/// </summary>
public class Rocket : AbstractBullet, IShootable, IDamageTypable
{
    [SerializeField] private float explosionRadius = 2f;
    [SerializeField] private Explodable explosionPrefab;

    public float ExplosionRadius => explosionRadius;

    public Damage Damage => damage;

    public DamageType DamageType => DamageType.Explosive;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        foreach (var c in ignoreColliders)
        {
            if (c != null)
            {
                ignoreCollision(c);
            }
        }

        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        damage.damageType = DamageType.Explosive;
        isShot = true;
        maxDistanceToTravel = maxRange;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (!isShot)
            return;
        destroy();
    }

    protected override void destroy()
    {
        // Every end of the flight is an explosion, whether the rocket hit something or flew its
        // full distance.
        if (isShot && explosionPrefab != null)
        {
            var explosion = Instantiate(explosionPrefab, myTransform.position, Quaternion.identity);
            var radius = explosionRadius * (1f + (WeaponBuffAccounting?.ReadBuffSum(BuffType.ExplosionRadius) ?? 0f));
            explosion.Explode(radius, (int) damage.damage, damage.dealer, damage);
        }

        base.destroy();
    }

    private void Update()
    {
        if (isShot)
        {
            checkDistanceTraveled();
        }
    }

    private void FixedUpdate()
    {
        moveBullet();
    }
}
