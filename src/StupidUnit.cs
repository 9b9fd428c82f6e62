/*
 * Runs one unit's fight loop every frame. Update scales speed by the movement buff and refreshes
 * the target every targetSearchInterval seconds, or whenever the current target is gone. It then
 * either walks toward the target or, inside MeleeRange, strikes it at AttacksPerSecond. Subclasses
 * supply the stats and fill cachedUnits in findTargetImpl, and findTarget scores those candidates.
 * DealDamage applies invincibility, vulnerability and knockback, and on death the unit returns
 * itself to the pool. OnEnable resets all per-life state, so a pooled instance starts fresh.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// A simple fighting unit: picks the best target among the units its subclass offers, walks to it
/// and hits it in melee range at its attack rate. Enemies and the player's pets build on it.
/// </summary>
public abstract class StupidUnit : MonoBehaviour, IUnit, IDamageDealer, IBuffAccountingProvider
{
    /// <summary>
    /// Restored to its value from Awake on every enable, so SetPriority lasts only for the current
    /// life.
    /// </summary>
    [SerializeField] protected float _priority = 1;
    [SerializeField] private float targetUnitSearchRange = 200f;
    [SerializeField] private float targetSearchInterval = 0.5f;
    /// <summary>
    /// Copied into KnockbackImmune on every enable, so a change made at runtime lasts only until
    /// the next enable.
    /// </summary>
    [SerializeField] private bool knockbackImmune;
    [SerializeField] private float knockbackStrength = 0.15f;
    [SerializeField] private VariableSound deathSound;

    /// <summary>
    /// Filled by findTargetImpl with the candidates the unit may attack.
    /// </summary>
    protected readonly List<IUnit> cachedUnits = new List<IUnit>();

    private AIPathDD pathfinder;
    private EntityBuffs entityBuffs;
    private Transform myTransform;
    private float nextTargetSearch;
    private float nextAttackTime;
    private bool isDead;
    private float initialPriority;

    public abstract float MeleeRange { get; }

    protected abstract float DamagePerAttack { get; }

    protected abstract float MovementSpeed { get; }

    protected abstract float AttacksPerSecond { get; }

    public abstract float Priority { get; }

    protected abstract void findTargetImpl();

    public float MaxHealth { get; protected set; }

    public float CurrentHealth { get; protected set; }

    public IUnit currentTarget { get; private set; }

    public float TargetUnitSearchRange
    {
        get => targetUnitSearchRange;
        set => targetUnitSearchRange = value;
    }

    public bool KnockbackImmune { get; set; }

    public bool IsAttacking { get; private set; }

    public IBuffAccounting BuffAccounting => entityBuffs.BuffAccounting;

    public Vector3 Position => myTransform.position;

    public bool IsCompletelyDamaged => isDead;

    /// <summary>
    /// Returns 0 while MaxHealth is not above zero, which avoids dividing by zero.
    /// </summary>
    public float RemainingLifePercentage => MaxHealth > 0 ? CurrentHealth / MaxHealth : 0;

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    /// <summary>
    /// Raised with the target each time the unit strikes it.
    /// </summary>
    public event Action<IDamagable> AttackingUnit;

    public event Action HasDied;

    private IAttackAnimation attackAnimation;

    protected virtual void Awake()
    {
        myTransform = transform;
        entityBuffs = GetComponent<EntityBuffs>();
        if (entityBuffs == null)
            entityBuffs = gameObject.AddComponent<EntityBuffs>();
        pathfinder = GetComponent<AIPathDD>();
        attackAnimation = GetComponent<IAttackAnimation>();
        initialPriority = _priority;
    }

    private void OnEnable()
    {
        isDead = false;
        _priority = initialPriority;
        IsAttacking = false;
        currentTarget = null;
        KnockbackImmune = knockbackImmune;
        // Zero makes the first Update search for a target immediately.
        nextTargetSearch = 0f;
        nextAttackTime = 0f;
        onEnable();
    }

    private void OnDisable()
    {
        // Stops any knockback push, so a pooled instance does not resume it when reused.
        EnemyPushEffect.StopPush(myTransform);
        currentTarget = null;
        IsAttacking = false;
        onDisable();
    }

    /// <summary>
    /// Sets up health and stats on every enable, including reuse from the pool.
    /// </summary>
    protected virtual void onEnable()
    {
    }

    protected virtual void onDisable()
    {
    }

    public void SetPriority(float priority)
    {
        _priority = priority;
    }

    public void Heal(float amount)
    {
        if (isDead || amount <= 0)
            return;
        // Healing is capped at MaxHealth: 80 of 100 healed by 50 gives 100.
        CurrentHealth = Mathf.Min(MaxHealth, CurrentHealth + amount);
    }

    public virtual void DealDamage(Damage damage)
    {
        if (isDead)
            return;

        BeforeDamage?.Invoke(this, damage);

        var invincible = BuffAccounting.ReadBuffSum(EnemyBuffHandler.BuffTypes.INVINCIBLE) > 0f;
        // Unblockable damage gets through invincibility. A blocked hit still raises ReceivedDamage
        // with zero damage, so listeners see the hit.
        if (invincible && damage.damageType != DamageType.Unblockable)
        {
            ReceivedDamage?.Invoke(this, new Damage {damage = 0, dealer = damage.dealer});
            return;
        }

        // A vulnerability sum of 0.5 makes every hit 50% stronger.
        damage.damage *= 1f + BuffAccounting.ReadBuffSum((int) BuffType.VulnerabilitySum);
        // Health stops at zero: 10 health taking a hit of 15 ends at 0 and the unit is dead.
        CurrentHealth -= damage.damage;
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            isDead = true;
        }

        // Knockback applies only to a unit that survives a positive hit that has a direction. A
        // crit doubles the strength, from 0.15 to 0.3.
        if (!isDead && !KnockbackImmune && damage.damage > 0 && damage.direction.sqrMagnitude > 0f)
            EnemyPushEffect.PushTransform(myTransform, damage.direction, knockbackStrength * (damage.isCrit ? 2f : 1f), 0.15f);

        // A hit may make the unit turn on whoever dealt it.
        nextTargetSearch = 0f;

        ReceivedDamage?.Invoke(this, damage);

        // die runs after ReceivedDamage, so listeners see the killing hit before HasDied.
        if (isDead)
            die();
    }

    private void die()
    {
        IsAttacking = false;
        HasDied?.Invoke();
        if (deathSound != null)
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(deathSound, myTransform.position, 1);
        // The unit goes back to the pool instead of being destroyed, and OnDisable and OnEnable
        // reset it for reuse.
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(myTransform);
    }

    private void findTarget()
    {
        cachedUnits.Clear();
        findTargetImpl();

        IUnit best = null;
        // Starting at float.MinValue lets any valid candidate win the first comparison.
        var bestScore = float.MinValue;
        // Squared distances avoid a square root for units out of range: a range of 200 compares
        // against 40000.
        var range = targetUnitSearchRange * targetUnitSearchRange;
        var myPosition = (Vector2) myTransform.position;

        foreach (var unit in cachedUnits)
        {
            // Equals(null) catches destroyed Unity objects seen through the interface.
            if (unit == null || unit.Equals(null) || unit.IsCompletelyDamaged || unit.Priority <= 0f)
                continue;

            var sqrDistance = (myPosition - (Vector2) unit.Position).sqrMagnitude;
            if (sqrDistance > range)
                continue;

            // Nearer and more important units win; a unit of priority 2 counts as if it were at
            // half the distance.
            var score = unit.Priority / (Mathf.Sqrt(sqrDistance) + 0.1f);
            // On equal scores the earlier candidate is kept. The 0.1 added above keeps a unit at
            // distance 0 finite: priority 1 scores 10.
            if (score <= bestScore)
                continue;

            best = unit;
            bestScore = score;
        }

        currentTarget = best;
    }

    private bool hasValidTarget()
    {
        return currentTarget != null && !currentTarget.Equals(null) && !currentTarget.IsCompletelyDamaged &&
               currentTarget.Priority > 0f;
    }

    protected virtual void Update()
    {
        if (isDead)
            return;

        // A product of 0 stops both movement and attacks.
        var speedFactor = BuffAccounting.ReadBuffProduct((int) BuffStatType.MovementSpeed);
        if (pathfinder != null)
            pathfinder.maxSpeed = MovementSpeed * speedFactor;

        // A lost or dead target triggers a new search right away, without waiting for the
        // interval.
        if (Time.time >= nextTargetSearch || !hasValidTarget())
        {
            nextTargetSearch = Time.time + targetSearchInterval;
            findTarget();
        }

        if (!hasValidTarget())
        {
            IsAttacking = false;
            stopMoving();
            return;
        }

        var targetPosition = currentTarget.Position;
        // Distance is measured in x and y only, like the target search, so z is ignored.
        var distance = Vector2.Distance(myTransform.position, targetPosition);

        if (distance > MeleeRange)
        {
            IsAttacking = false;
            moveTowards(targetPosition, MovementSpeed * speedFactor);
            return;
        }

        stopMoving();
        IsAttacking = true;

        // A frozen unit does not strike.
        if (speedFactor <= 0f || Time.time < nextAttackTime)
            return;

        var attacksPerSecond = AttacksPerSecond;
        // An attack rate of 2 puts the next strike 0.5 s later. A rate of 0 or less stops strikes
        // until the next enable resets nextAttackTime.
        nextAttackTime = Time.time + (attacksPerSecond > 0f ? 1f / attacksPerSecond : float.MaxValue);
        attack(currentTarget, targetPosition);
    }

    private void attack(IUnit target, Vector3 targetPosition)
    {
        // The event and animation fire even when the target has just died; only the damage is
        // skipped then.
        AttackingUnit?.Invoke(target);
        attackAnimation?.Play();
        if (isDead || target.IsCompletelyDamaged)
            return;

        var origin = myTransform.position;
        target.DealDamage(new Damage
        {
            damage = DamagePerAttack,
            dealer = this,
            origin = origin,
            direction = (targetPosition - origin).normalized,
            damageType = DamageType.Normal
        });
    }

    private void moveTowards(Vector3 targetPosition, float speed)
    {
        // An enabled pathfinder moves the unit. Without a pathfinder the unit slides straight
        // toward the target. A disabled pathfinder leaves it standing still.
        if (pathfinder != null && pathfinder.enabled)
        {
            pathfinder.canMove = true;
            pathfinder.destination = targetPosition;
            return;
        }

        if (pathfinder == null)
            myTransform.position = Vector3.MoveTowards(myTransform.position, targetPosition, speed * Time.deltaTime);
    }

    private void stopMoving()
    {
        if (pathfinder != null)
            pathfinder.canMove = false;
    }
}
