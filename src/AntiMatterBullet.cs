/*
 * Moves a shot bullet each physics step. When it touches a non-trigger collider on a masked layer,
 * it spawns a pooled anti-matter area at that collider and removes itself. ShootBullet must run
 * first; until then, isShot keeps trigger hits from doing anything.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AntiMatterBullet : AbstractBullet, IShootable, IDamageTypable
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private LayerMask mask;

    public Damage Damage
    {
        get => damage;
    }

    public DamageType DamageType
    {
        get => damage.damageType;
    }

    /// <summary>
    /// Every non-null collider in ignoreColliders stops colliding with this bullet.
    /// </summary>
    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        var myCollider = GetComponent<Collider2D>();
        foreach (var collider in ignoreColliders)
        {
            if (collider != null)
            {
                Physics2D.IgnoreCollision(myCollider, collider);
            }
        }

        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        isShot = true;

        maxDistanceToTravel = maxRange;
    }

    private void Update()
    {
        checkDistanceTraveled();
    }

    private void FixedUpdate()
    {
        moveBullet();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isShot) return;
        if (collision.isTrigger) return;

        // Tests the collider's layer bit against the mask; layer 8 gives 1 << 8 = 256, which
        // passes only if bit 8 is set in the mask.
        if (((1 << collision.gameObject.layer) & mask) != 0)
        {
            if (!isShot) return;

            // The spawned effect is placed at the hit collider's position and receives this
            // bullet's dealer and damage amount.
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(prefab.transform,
                    t => t.SetPositionAndRotation(collision.transform.position, Quaternion.identity))
                .GetComponentInChildren<AntiMatter>().Setup(damage.dealer, damage.damage);
            destroy();
        }
    }
}
