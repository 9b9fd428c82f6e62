/*
 * Fires one bullet prefab from this object's position along its local right axis.
 */
using UnityEngine;

public class BulletShooter : MonoBehaviour, IDamageDealer
{
    [SerializeField]
    private GameObject bulletPrefab;

    [SerializeField]
    private int damage;

    [SerializeField]
    private float lifeTime;

    [SerializeField]
    private float travelSpeed;

    public void Shoot()
    {
        var bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity).GetComponent<IShootable>();
        var dir = transform.right;
        var speed = travelSpeed;
        // Only the amount is set, with no dealer or damage type attached.
        var damageToDeal = new Damage {damage = damage};
        // The range is lifetime times speed, so 2 s at 10 units per second gives 20 units.
        var travelDist = lifeTime * travelSpeed;
        bullet.ShootBullet(new Collider2D[0], dir, speed, damageToDeal, travelDist);
    }
}
