using UnityEngine;

/// <summary>
/// A shell that splits into NumberOfBullets pellets, plus the weapon's pellet-count buff, fanned out
/// over the spread angle, each carrying the full damage of the shot.
/// </summary>
public class ShotgunBullet : AbstractBullet, IShootable, IDamageTypable
{
    [SerializeField] private int numberOfBullets = 5;
    [SerializeField] private Transform pelletPrefab;
    [SerializeField] private float spreadAngle = 30f;
    [SerializeField] private float speedVariation = 0.1f;

    public int NumberOfBullets => numberOfBullets;

    public Damage Damage => damage;

    public DamageType DamageType => damage.damageType;

    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        damage = dam;
        direction = dir;
        travelSpeed = tspeed;
        maxDistanceToTravel = maxRange;

        if (pelletPrefab != null)
        {
            var pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
            var myPos = myTransform.position;
            var myRot = myTransform.rotation;
            // Counted as the pellet-count stat bar shows it: 5 pellets + 2 gives 7.
            var pellets = (int) (numberOfBullets + (WeaponBuffAccounting?.ReadBuffSum(BuffType.ByPelletCountAdd) ?? 0f));

            for (var i = 0; i < pellets; i++)
            {
                // Pellets are spread evenly over the angle, with a little jitter each.
                var t = pellets > 1 ? i / (float) (pellets - 1) : 0.5f;
                var angle = Mathf.Lerp(-spreadAngle * 0.5f, spreadAngle * 0.5f, t) + Random.Range(-2f, 2f);
                var pelletDir = Quaternion.Euler(0f, 0f, angle) * dir;

                pool.RequestInstance(pelletPrefab, out IShootable pellet, p => p.SetPositionAndRotation(myPos, myRot));
                if (pellet == null)
                    continue;

                if (pellet is AbstractBullet bullet)
                {
                    bullet.SetWeaponBuffs(WeaponBuffAccounting);
                    bullet.SetSpecificTarget(specificTarget);
                }

                pellet.ShootBullet(ignoreColliders, pelletDir.normalized,
                    tspeed * (1f + Random.Range(-speedVariation, speedVariation)), dam, maxRange);
            }
        }

        // The shell itself never flies.
        destroy();
    }
}
