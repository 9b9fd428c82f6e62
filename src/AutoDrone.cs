/*
 * Every frame checks whether attackInterval has passed since the last shot. If so, it finds the
 * nearest damagable that is not completely damaged and fires at it, using a pooled bullet when one
 * is available or dealing the damage at once otherwise. Start subscribes to the game manager's
 * wave-won and game-finished events, and OnDestroy removes those handlers. Either event destroys
 * the drone's whole root object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attack drone: shoots the nearest damagable in range every attack interval and is removed when
/// the wave is won or the game ends.
/// </summary>
public class AutoDrone : MonoBehaviour, IDamageDealer
{
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField] private int damageAmount = 1;
    [SerializeField] private float attackInterval = 1f;
    [SerializeField] private float attackRange = 6f;
    [SerializeField] private float bulletSpeed = 12f;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private LayerMask targetLayer;
    [SerializeField] private VariableSound shootSound;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();
    private RAGameManager gameManager;
    private Transform myTransform;
    /// <summary>
    /// Starts at 0, so no shot can happen before Time.time reaches attackInterval. It is reset only
    /// when a shot is fired.
    /// </summary>
    private float lastAttackTime;

    public int DamageAmount
    {
        get => damageAmount;
        set => damageAmount = value;
    }

    private void Start()
    {
        myTransform = transform;
        contactFilter2D.SetLayerMask(targetLayer);
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += OnWaveWon;
        gameManager.GameFinished += OnGameFinished;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWon -= OnWaveWon;
            gameManager.GameFinished -= OnGameFinished;
        }
    }

    private void OnWaveWon(int wave)
    {
        // Destroys the root, so everything above and around the drone in its hierarchy goes with
        // it.
        Destroy(transform.root.gameObject);
    }

    private void OnGameFinished(bool won)
    {
        Destroy(transform.root.gameObject);
    }

    private void Update()
    {
        if (Time.time - lastAttackTime < attackInterval)
        {
            return;
        }

        var target = findTarget();
        if (target == null)
        {
            return;
        }

        // Set only when a target exists, so a drone without targets keeps searching every frame
        // and fires as soon as one enters range.
        lastAttackTime = Time.time;
        shoot(target);
    }

    private IDamagable findTarget()
    {
        var position = myTransform.position;
        int count = Physics2D.OverlapCircle(position, attackRange, contactFilter2D, overlapCache);
        IDamagable best = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < count; i++)
        {
            var damagable = overlapCache[i].GetComponentInParent<IDamagable>();
            // Skipping completely damaged targets keeps the drone from spending shots on them.
            if (damagable == null || damagable.IsCompletelyDamaged)
            {
                continue;
            }

            // Squared distances compare in the same order as real ones without a square root; a
            // target 3 units away scores 9.
            float distance = (damagable.Position - position).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = damagable;
            }
        }

        return best;
    }

    private void shoot(IDamagable target)
    {
        var position = myTransform.position;
        Vector3 direction = target.Position - position;
        // Flattened to the 2D plane so that the later normalization is not skewed by a depth
        // difference.
        direction.z = 0f;
        var damage = new Damage
        {
            damage = damageAmount,
            dealer = this,
            origin = position,
            direction = direction,
            damageType = DamageType.Normal
        };

        if (shootSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(shootSound, position);
        }

        if (bulletPrefab == null)
        {
            // Without a bullet the drone hits at once.
            target.DealDamage(damage);
            return;
        }

        // The callback places the pooled instance at the drone before it is used.
        var bulletTransform = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(bulletPrefab.transform,
            t => t.SetPositionAndRotation(position, Quaternion.identity));
        var bullet = bulletTransform.GetComponent<Bullet>();
        // A pooled object without a Bullet component falls back to instant damage, so the shot is
        // not lost.
        if (bullet == null)
        {
            target.DealDamage(damage);
            return;
        }

        bullet.SetSpecificTarget(target);
        // The last argument is 1.5 × attackRange, which is 9 with the default of 6.
        bullet.ShootBullet(new Collider2D[0], direction.normalized, bulletSpeed, damage, attackRange * 1.5f);
    }
}
