/*
 * Flamethrower projectile. ShootBullet sets its direction, speed, damage and range and marks it as
 * shot. From then on FixedUpdate turns and moves it along the damage direction, and Update checks
 * the distance travelled. Trigger contacts on masked layers deal fire damage reduced by the
 * fall-off.
 */
using UnityEngine;

public class FlamethrowerEffect : AbstractBullet, IShootable, IDamageTypable
{
    [SerializeField]
    private LayerMask mask;

    public Damage Damage => damage;

    public DamageType DamageType => damage.damageType;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        myCol = GetComponent<Collider2D>();

        // Collisions with the given colliders are switched off, and null entries are skipped.
        foreach(var c in ignoreColliders)
        {
            if(c != null) Physics2D.IgnoreCollision(myCol, c);
        }

        direction = dir;
        travelSpeed = tspeed;
        damage = dam;

        isShot = true;

        maxDistanceToTravel = maxRange;
    }

    protected override void doAwake()
    {
        var pos = myTransform.position;
        pos.z = -1f;
        myTransform.position = pos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        onCollisionDetected(collision);
    }

    void onCollisionDetected(Component collider)
    {
        if (!isShot) return;
        // Shifting 1 by the layer index gives that layer's bit; an AND result of zero means the
        // layer is not in the mask.
        if ((1 << collider.gameObject.layer & mask) == 0) return;

        var idmg = collider.GetComponent<IDamagable>();
        Damage dam = new Damage
        {
            damage = damage.damage * (1f - DamageFallOff),
            dealer = damage.dealer,
            direction = damage.direction,
            isCrit = damage.isCrit,
            origin = damage.origin,
            damageType = DamageType.Fire
        };
        if (idmg == null) return;
        idmg.DealDamage(dam);
    }

    private void Update()
    {
        checkDistanceTraveled();
    }

    private void FixedUpdate()
    {
        var dir =(Vector2) damage.direction;
        if (dir == Vector2.zero) return;
        // Atan2(x, y) measures from up, and rotating about -forward makes the angle clockwise, so
        // direction (1, 0) gives 90 degrees and turns the effect to face right.
        var angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
        myTransform.rotation = Quaternion.AngleAxis(angle, -Vector3.forward);
        moveBullet();
    }
}
