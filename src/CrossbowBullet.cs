/*
 * A crossbow bolt flies until it touches a collider, then stops its physics, may stick into and
 * damage the target, and after a delay spawns elemental effects from crossbow buffs before calling
 * destroy. ShootBullet sets the flight state, after which FixedUpdate moves the bolt and Update
 * checks its range while isShot holds. On a hit against a damageable, non-pierceable target, the
 * bolt is embedded behind the target's centre and parented to its animated child. It then follows
 * death gore clones or detaches once the target is fully damaged. The delayed callback removes
 * every handler that a hit may have added.
 */
using DG.Tweening;
using Evrivik;
using UnityEngine;

public class CrossbowBullet: AbstractBullet, IShootable, IDamageTypable
{
    private IDamagable attatchedDamagable;
    private DeathGoreEffect attatchedDeathGore;
    [SerializeField] private float impaleDistance = 0.3f;
    [SerializeField] private Transform rotationTransform;
    [SerializeField] private PerspectiveSortOrder myPso;
    [SerializeField] private float effectDelay = 1;
    [SerializeField] private GameObject firePrefab, lightningPrefab, gasPrefab, freezePrefab;
    

    public Damage Damage => damage;
    public DamageType DamageType => damage.damageType;
    protected override void doAwake()
    {
        // Runs once at wake-up: keeps x and y and sets z to -0.1.
        Vector3 myPos = myTransform.position;
        myPos.z = -0.1f;
        myTransform.position = myPos;
    }
    public void ShootBullet(Collider2D[] ignoreColliders, Vector3 dir, float tspeed, Damage dam, float maxRange)
    {
        TryGetComponent(out Collider2D myCollider);

        // Null entries are skipped, and each remaining collider is excluded from contact with this
        // bolt's collider.
        foreach (var col in ignoreColliders)
        {
            if (col != null)
                Physics2D.IgnoreCollision(myCollider, col);
        }
        
        direction = dir;
        travelSpeed = tspeed;
        damage = dam;
        isShot = true;
        maxDistanceToTravel = maxRange;
        // Clears references from any earlier hit before the new flight starts.
        attatchedDamagable = null;
        attatchedDeathGore = null;
        RotateInDirection(dir);
        SetPhysicsActive(true);
    }

    private void RotateInDirection(Vector3 dir)
    {
        // Atan2 gives the heading in degrees, and a half turn is added: dir (0,1) gives 90, so z
        // becomes 270.
        float degrees = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        rotationTransform.localEulerAngles = new Vector3(0f, 0f, degrees + 180f);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        onCollisionDetected(other.collider);
    }

    private void onCollisionDetected(Collider2D collider)
    {
        // Only the first contact after a shot counts, because isShot is cleared below.
        if(!isShot)
            return;
        attatchedDamagable = collider.GetComponent<IDamagable>();
        SetPhysicsActive(false);
        isShot = false;
        // The delayed effect is scheduled for every counted hit, including colliders with no
        // IDamagable and pierceable targets, which get no impale or damage.
        WaitForEffect();

        if (attatchedDamagable == null || attatchedDamagable is IPierceable)
        {
            return;
        }

        Transform colliderTransform = collider.transform;
        // With direction (1,0) and impaleDistance 0.3, the bolt sits at the target position minus
        // (0.3,0,0).
        myTransform.position = colliderTransform.position + direction.normalized * -impaleDistance;
        
        MovementAnimation moveAnim = collider.GetComponentInChildren<MovementAnimation>();
        if (moveAnim != null)
        {
            myTransform.SetParent(moveAnim.transform);
            myPso.LinkTo = moveAnim.GetComponent<Renderer>();
            attatchedDeathGore = (attatchedDamagable as MonoBehaviour).GetComponent<DeathGoreEffect>();
            // Targets with death gore pass the bolt to their clone; the others detach it in
            // EnemyDamaged.
            if (attatchedDeathGore != null)
            {
                attatchedDeathGore.OnCloneCreated += OnCloneCreated;
                attatchedDeathGore.OnCloneFadedOut += OnCloneFadedOut;
            }
            else
            {
                attatchedDamagable.ReceivedDamage += EnemyDamaged;
            }
        }
        
        // Runs after the subscriptions above, so if this hit raises ReceivedDamage, EnemyDamaged
        // already hears it.
        attatchedDamagable?.DealDamage(damage);
    }
    private void SetPhysicsActive(bool active)
    {
        // A stuck bolt is static, with simulation and collider off, so it neither moves nor
        // collides again.
        myRigid.bodyType = active ? RigidbodyType2D.Dynamic : RigidbodyType2D.Static;
        myRigid.simulated = active;
        myCol.enabled = active;
    }

    private void EnemyDamaged(IDamagable damagable, Damage damage)
    {
        // Ignores its arguments and checks the stored target, unsubscribing only once that target
        // is completely damaged.
        if (!attatchedDamagable.IsCompletelyDamaged)
            return;
        attatchedDamagable.ReceivedDamage -= EnemyDamaged;
        myTransform.SetParent(null);
    }
    private void OnCloneCreated(SpriteRenderer clone)
    {
        // Each clone handler unsubscribes itself, so the bolt follows only the first clone and
        // detaches on the first fade-out.
        attatchedDeathGore.OnCloneCreated -= OnCloneCreated;
        myTransform.SetParent(clone.transform);
    }
    private void OnCloneFadedOut(SpriteRenderer clone)
    {
        attatchedDeathGore.OnCloneFadedOut -= OnCloneFadedOut;
        transform.SetParent(null);
    }

    private void WaitForEffect()
    {
        // Passing false makes the delay follow Time.timeScale.
        DOVirtual.DelayedCall(effectDelay, () =>
        {
            ActivateEffects();
            CleanUpSubscriptions();
            destroy();
        }, false);
    }

    private void ActivateEffects()
    {
        float fire = WeaponBuffAccounting.ReadBuffSum(WeaponBuff.CROSSBOW_FIRE);
        float freeze = WeaponBuffAccounting.ReadBuffSum(WeaponBuff.CROSSBOW_FREEZE);
        float lightning = WeaponBuffAccounting.ReadBuffSum(WeaponBuff.CROSSBOW_LIGHTNING);
        float gas = WeaponBuffAccounting.ReadBuffSum(WeaponBuff.CROSSBOW_GAS);
        
        //Fire
        TryActivateEffect(fire, firePrefab);
        
        //Freeze
        TryActivateEffect(freeze, freezePrefab);
        
        //Lightning
        TryActivateEffect(lightning, lightningPrefab);
        
        //Gas
        TryActivateEffect(gas, gasPrefab);
    }

    private void TryActivateEffect(float damage, GameObject prefab)
    {
        // A sum of 0.5 or less spawns nothing: 0.5 is skipped, while 0.6 spawns and is passed as
        // the effect's damage.
        if (damage <= 0.5f)
            return;
        
        Component clone = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(prefab.transform, null, true);
        if (clone.GetComponent<ICrossbowDamageAdjustable>() is { } crossDam)
        {
            crossDam.SetDamage(damage);
        }
        // The effect appears where the bolt stopped or stuck.
        clone.transform.position = transform.position;
    }

    private void CleanUpSubscriptions()
    {
        if(attatchedDamagable != null)
            attatchedDamagable.ReceivedDamage -= EnemyDamaged;
        if (attatchedDeathGore != null)
        {
            attatchedDeathGore.OnCloneCreated -= OnCloneCreated;
            attatchedDeathGore.OnCloneFadedOut -= OnCloneFadedOut;
        }
    }

    private void Update()
    {
        if (isShot)
        {
            // The range check runs per frame, while movement runs in FixedUpdate.
            checkDistanceTraveled();
        }
    }
    private void FixedUpdate()
    {
        if (isShot)
        {
            moveBullet();
        }
    }
}
