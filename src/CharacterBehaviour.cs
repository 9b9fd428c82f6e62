/*
 * Runs one character's targeting, movement and damage intake. OnEnable starts two coroutines that
 * periodically re-rank targets, and DoUpdate either lets the current target's handler act or
 * searches again, then sets pathfinder speed from stats and buffs. Targets are ranked by asking
 * every ITargetHandler on the GameObject for a priority bid. The highest bidder both moves the
 * character and acts on the target, and limited targets record this character as a claimer while
 * it handles them. Incoming damage passes through dodge, resistance and invincibility buffs before
 * reaching Character.Stats, and death destroys the GameObject. AssignCharacter must run before
 * DoUpdate or DealDamage, because both read Character.Stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using MEC;
using TMPro;
using Sirenix.OdinInspector;
using Unity.Burst;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterBehaviour : MonoBehaviour, IDamageDealer, IPlayerUnit, IUnit, IDamagable, IVisibilityCheck
{
    #region Public Members

    private const float localPOIFindRadius = 2f;

    public readonly HashSet<ITargetSearchParameterOverride> SearchParameterOverrides =
        new HashSet<ITargetSearchParameterOverride>();

    /// <summary>
    /// Reused by every search to avoid allocations. findNearbyTargets returns this same list, so
    /// its contents hold only until the next search.
    /// </summary>
    private readonly List<ICharacterTarget> tmpTargetList = new List<ICharacterTarget>(1000);

    /// <summary>
    /// Static, so every character's local search writes into this one buffer and reads it back
    /// before the next search.
    /// </summary>
    private static readonly List<Collider2D> allocedCollider2Ds = new List<Collider2D>();

    public bool Autonomous
    {
        get
        {
            // Locks that are null or whose Unity object has been destroyed are dropped on every
            // read, so destroying a lock owner releases its lock.
            AutonomousLocks.RemoveWhere(o =>
            {
                return o == null || o.Equals(null);
            });
            return AutonomousLocks.Count == 0;
        }
    }

    public HashSet<object> AutonomousLocks { get; set; } = new HashSet<object>();

    public bool RendererVisible => !hasVisibleChecker || IsVisibleChecker.Visible;

    /// <summary>
    /// Any non-zero sum of Invincible buffs counts, including a negative one.
    /// </summary>
    private bool Invincible => !(BuffAccounting.ReadBuffSum((int) BuffType.Invincible) == 0f);

    /// <summary>
    /// When pathfinding is disabled, as after Hide, the character reports its target's position
    /// instead of its own.
    /// </summary>
    public Vector3 OnGridPosition => IsVisible || CurrentTarget == null ? Position : CurrentTarget.Position;

    public ICharacterTarget CurrentTarget
    {
        get => _currentTarget;
        private set
        {
            var previousTarget = _currentTarget;
            var newTarget = value;
            _currentTarget = newTarget;

            // Quit runs only when the target actually changes. Assigning the same target again
            // skips Quit but still repeats the move, handle and repath steps below.
            if (previousTarget != null && previousTarget != newTarget) HandlerForTarget(previousTarget)?.Quit(previousTarget);

            // Cached so HasValidTarget can detect a deactivated target cheaply.
            currentTargetGO = (newTarget as MonoBehaviour)?.gameObject;

            // Null or destroyed targets stop here, so clearing the target only quits the old one
            // and issues no movement.
            if (newTarget == null || newTarget.Equals(null)) return;
            MoveTowardsTarget(newTarget);
            handleTarget(newTarget);
            pathfinder.ForceRepath();
        }
    }

    private float defaultTargetSearchRange => 200f;

    private float movementSpeedFactor
    {
        get
        {
            // Example: armor SpeedReduction 0.8, Strength 50 and Agility 20 give 0.8*(1-0.5)+0.2 =
            // 0.6, which is then multiplied by SpeedFactor. With no armor the null product falls
            // back to 1, giving 1 + Agility/100.
            return (1f * (Character.Stats.ArmorSlot?.ArmorType.SpeedReduction *
                          (1f - (Character.Stats.Strength / 100f)) ?? 1f) + (Character.Stats.Agility / 100f)) *
                   SpeedFactor;
        }
    }

    public Character Character { get; private set; }

    public bool IsRunning { get; set; } = false;

    public float SpeedFactor { get; set; }

    public IBuffAccounting BuffAccounting { get; private set; }

    public Vector3 Position
    {
        get { return myTransform.position; }
    }

    public CharacterRank Rank
    {
        get { return _characterRank; }
    }

    public float Priority
    {
        get { return 2; }
    }

    public void DealDamage(Damage damage)
    {
        BeforeDamage?.Invoke(this, damage);

        var dealer = damage.dealer;
        // Starvation damage skips dodge, every resistance, invincibility and the airstrike
        // reduction.
        if (damage.damageType != DamageType.Starvation)
        {
            var airstrike = dealer is Airstrike;

            var dodgeBuff = BuffAccounting.ReadBuffSum((int) BuffType.DodgeChance);
            // Only bullet damage that does not come from an Airstrike can be dodged. A dodge sum
            // of 0.25 gives a 25% chance, and a sum of 1 or more always dodges.
            var missed = (damage.damageType == DamageType.Bullet) && !airstrike && Random.value < dodgeBuff;

            var damageResistBonus = BuffAccounting.ReadBuffSum((int) BuffType.DamageResistance);
            // Flat resistance is a summed fraction: 0.3 turns 100 damage into 70. The clamp stops
            // a negative sum from raising damage.
            damage.damage = damage.damage - Mathf.Clamp(damage.damage * damageResistBonus, 0, float.MaxValue);

            // Poison and fire resistances are products of multipliers, so 0.5 halves that damage
            // type. They apply only to their own type.
            var poisonResistBonus = BuffAccounting.ReadBuffProduct((int) BuffType.PoisonResistance);
            if (damage.damageType == DamageType.Poison)
                damage.damage = Mathf.Clamp(damage.damage * poisonResistBonus, 0, float.MaxValue);

            var fireResistBonus = BuffAccounting.ReadBuffProduct((int) BuffType.FireResistance);
            if (damage.damageType == DamageType.Fire)
                damage.damage = Mathf.Clamp(damage.damage * fireResistBonus, 0, float.MaxValue);

            // Unblockable damage bypasses invincibility and dodge but has already been reduced by
            // resistances. A blocked hit still raises ReceivedDamage, with zero damage and the
            // default damage type.
            if ((Invincible || missed) && damage.damageType != DamageType.Unblockable)
            {
                ReceivedDamage?.Invoke(this, new Damage() {damage = 0, dealer = damage.dealer});
                return;
            }

            // Airstrikes deal 10% of the damage left after resistances, so 100 airstrike damage
            // with no buffs applies 10.
            if (airstrike) damage.damage *= 0.1f;
        }

        Character.Stats.ApplyDamage(damage.damage, dealer);

        // Poison cannot finish the character: if health ends at or below 1 after poison, it is
        // healed back up to 1.
        if (damage.damageType == DamageType.Poison && Character.Stats.CurrentHealth <= 1f)
            Character.Stats.Heal(1f - Character.Stats.CurrentHealth);

        // Each hit triggers a search with radius -1, which honours search overrides and runs at
        // most once per frame.
        ReEvaluateTarget(-1);
        ReceivedDamage?.Invoke(this, damage);

        if (Character.Stats.IsDead) die();
    }

    public bool IsCompletelyDamaged
    {
        get { return Character.Stats.IsDead; }
    }

    public float RemainingLifePercentage
    {
        get { return Character.Stats.CurrentHealth / Character.Stats.MaxHealth; }
    }

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    #endregion

    #region Lifecycle Methods

    public void ForceTarget(ICharacterTarget target)
    {
        // Goes through the setter, so the old target is quit and the new one is moved to and
        // handled at once. Later re-evaluation can still replace it while the character is
        // Autonomous.
        CurrentTarget = target;
    }

    private void Awake()
    {
        // Adds an EntityBuffs component if none exists, so BuffAccounting is set after Awake.
        // Handlers are collected only once, so handler components added later are never consulted.
        myTransform = transform;
        var entityBuffs = gameObject.GetComponent<EntityBuffs>();
        if (entityBuffs == null)
            entityBuffs = gameObject.AddComponent<EntityBuffs>();

        BuffAccounting = entityBuffs.BuffAccounting;

        SpeedFactor = 1;
        targetHandlers = GetComponents<ITargetHandler>();
        _characterRank = GetComponentInChildren<CharacterRank>();
    }

    private void Start()
    {
        IsVisibleChecker = GetComponentInChildren<IsVisible>();
        hasVisibleChecker = IsVisibleChecker != null;
    }

    private void OnEnable()
    {
        pathfinder = GetComponent<IPathfinder>();
        // Clearing the target first releases any claim left over from before the component was
        // disabled.
        clearTarget();

        // Both searches run in LateUpdate: a full-range re-evaluation every 5 to 10 seconds
        // (random) and a local sweep every second.
        findCurrentTargetCoroutine = Timing.RunCoroutine(findCurrentTarget(), Segment.LateUpdate);
        findNearbyTargetCoroutine = Timing.RunCoroutine(findNearbyTarget(), Segment.LateUpdate);

        CharacterExecuter.Instance.Register(this);
    }

    private void OnDisable()
    {
        Timing.KillCoroutines(findCurrentTargetCoroutine);
        Timing.KillCoroutines(findNearbyTargetCoroutine);
        CharacterExecuter.Instance.Deregister(this);
    }

    public void AssignCharacter(Character character)
    {
        Character = character;
        // Stats reads buffs through the same accounting that damage and speed use here.
        Character.Stats.__InjectBuffAccounting(BuffAccounting);
    }

    #endregion

    #region Target Handling

    private ICharacterTarget _currentTarget;
    private float currentTargetPriority = 0;
    private float filterPriorityBelow = -1;

    private IEnumerator<float> findCurrentTarget()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(Random.Range(5f, 10f));
            ReEvaluateTarget(defaultTargetSearchRange);
        }
    }

    private IEnumerator<float> findNearbyTarget()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(1);

            // During the local sweep only targets bidding strictly above the current target's
            // priority can win. If none does, the current target is kept (see ReEvaluateTarget).
            filterPriorityBelow = currentTargetPriority;

            ReEvaluateTarget(localPOIFindRadius);


            // The floor is reset so that every other search runs unfiltered.
            filterPriorityBelow = -1;
        }
    }

    private ICharacterTarget mostImportantTarget(float radius)
    {
        var possibleTargets = findNearbyTargets(radius);

        ICharacterTarget bestTarget = null;
        // -1 doubles as the "no floor" value, so a real floor of exactly -1 acts as no floor.
        var bestPriority = filterPriorityBelow != -1 ? filterPriorityBelow : float.MinValue;

        foreach (var target in possibleTargets)
        {
            if (target is ILimitedCharacterTarget limitedCharacterTarget)
            {
                var claimers = limitedCharacterTarget.Claimers;
                // A limited target that is already full is skipped unless this character is one of
                // its claimers, so the character keeps a slot it already holds.
                if (!claimers.Contains(this) && claimers.Count >= limitedCharacterTarget.MaxClaims) continue;
            }

            var currentPriority = targetPriority(target);

            // The comparison is strict, so on equal priority the earlier candidate in search order
            // wins.
            if (currentPriority <= bestPriority) continue;

            bestTarget = target;
            bestPriority = currentPriority;
        }

        // With no candidates this stores the floor or float.MinValue and the result is null, which
        // clears the current target unless a floor is set.
        currentTargetPriority = bestPriority;

        return bestTarget;
    }


    private List<ICharacterTarget> findNearbyTargets(float radius)
    {
        checkRange = radius;
        searchOrigin = Position;


        // The local physics path is chosen by exact equality, so only a radius of exactly
        // localPOIFindRadius uses it.
        var searchingLocal = checkRange == localPOIFindRadius;

        // -1 means use the highest-priority search override, with its own radius and origin.
        // searchOrigin and checkRange then also act as the leash in HasValidTarget.
        if (checkRange == -1)
        {
            // Ties in Priority are broken by the set's enumeration order.
            var searchOverride = SearchParameterOverrides.OrderByDescending(o => o.Priority).FirstOrDefault();
            if (searchOverride == null || searchOverride.Equals(null))
            {
                checkRange = defaultTargetSearchRange;
            }
            else
            {
                checkRange = searchOverride.TargetSearchRadius;
                searchOrigin = searchOverride.TargetSearchPosition;
                proxyCheckRange = true;
            }
        }

        var potentialMatches = tmpTargetList;
        potentialMatches.Clear();

        if (searchingLocal)
        {
            var contactFilter = new ContactFilter2D();
            contactFilter.SetLayerMask(targetLayers);
            // Only colliders on targetLayers are returned. The list overload fills
            // allocedCollider2Ds, and the returned count bounds the loop.
            var attempts = Physics2D.OverlapCircle(searchOrigin, checkRange, contactFilter,
                allocedCollider2Ds);
            for (var i = 0; i < attempts; i++)
            {
                if (!allocedCollider2Ds[i]
                    .TryGetComponent<ICharacterTarget>(out var target)) continue;

                checkPotentialTarget(target, potentialMatches);
            }
        }
        else
        {
            // Wider searches scan every registered target and compare squared distances. For
            // example, radius 200 accepts a squared distance up to 40000.
            foreach (var target in CharacterTargetRegistry.Instance.targets)
            {
                if (math.distancesq(searchOrigin, target.Position) > checkRange * checkRange) continue;

                checkPotentialTarget(target, potentialMatches);
            }
        }

        return potentialMatches;
    }

    /// <summary>
    /// A target becomes a candidate when at least one responsible handler calls it valid.
    /// </summary>
    private void checkPotentialTarget(ICharacterTarget target, List<ICharacterTarget> targetList)
    {
        var covered = false;
        foreach (var handler in targetHandlers)
        {
            if (!handler.IsResponsibleFor(target)) continue;
            if (!handler.IsValidTarget(target)) continue;

            covered = true;
            break;
        }

        if (!covered) return;

        targetList.Add(target);
    }

    private float targetPriority(ICharacterTarget t)
    {
        // Returns float.MinValue when no handler is responsible.
        var highestBid = float.MinValue;


        foreach (var handler in targetHandlers)
        {
            if (!handler.IsResponsibleFor(t)) continue;


            var bid = handler.GetPriority(t);
            if (bid < highestBid) continue;

            highestBid = bid;
        }

        return highestBid;
    }

    private ITargetHandler HandlerForTarget(ICharacterTarget t)
    {
        // Uses the same bidding as targetPriority, but with <= so the first of several equal
        // bidders is chosen. Returns null if no handler is responsible or every bid is
        // float.MinValue.
        ITargetHandler targetHandler = null;
        var highestBid = float.MinValue;


        foreach (var handler in targetHandlers)
        {
            if (!handler.IsResponsibleFor(t)) continue;


            var bid = handler.GetPriority(t);
            if (bid <= highestBid) continue;

            targetHandler = handler;
            highestBid = bid;
        }

        return targetHandler;
    }

    #endregion

    #region Character Behaviour

    public void DoUpdate()
    {
        // With a valid target, the handler acts on every update. Otherwise a radius -1 search
        // runs, limited to once per frame.
        if (HasValidTarget()) handleTarget(CurrentTarget);
        else ReEvaluateTarget();

        var moveSpeed = BuffAccounting?.ReadBuffProduct((int)BuffType.MovementSpeed) ?? 1f;
        // Running adds 2 before the movement buff multiplies: factor 1, running, with a buff of
        // 0.5 gives (1+2)*0.5 = 1.5.
        pathfinder.MaxSpeed = (movementSpeedFactor + (IsRunning ? 2 : 0)) * moveSpeed;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasValidTarget()
    {
        if (CurrentTarget == null || CurrentTarget.Equals(null) || currentTargetGO == null ||
            !currentTargetGO.activeInHierarchy)
            return false;

        // A non-autonomous character keeps any live, active target at any distance. An autonomous
        // one drops a target that is outside checkRange of the last search origin. checkRange is
        // whatever the most recent search used, so after a local sweep the leash is 2.
        if (!Autonomous) return true;

        return math.distancesq(proxyCheckRange ? searchOrigin : Position, CurrentTarget.Position) <
               checkRange * checkRange;
    }

    private float checkRange;
    private bool proxyCheckRange;
    private Vector3 searchOrigin;
    private int lastReEvaluationFrame;

    public void ReEvaluateTarget(float radius = -1)
    {
        if (!Autonomous) return;


        var currentFrame = Time.frameCount;
        // Only one search runs per frame: a hit and DoUpdate in the same frame share the first
        // result. An early return leaves lastReEvaluationFrame unchanged.
        if (currentFrame == lastReEvaluationFrame) return;

        var bestTarget = mostImportantTarget(radius);
        // A filtered local sweep that finds nothing better leaves the current target alone. An
        // unfiltered search with no result clears it.
        if (bestTarget != null || filterPriorityBelow == -1) CurrentTarget = bestTarget;


        lastReEvaluationFrame = currentFrame;
    }

    private void die()
    {
        if (deathSound != null) GameObjectSingleton<SoundSpawner>.Instance.PlaySound(deathSound, myTransform.position, 1);

        // Clearing first quits the handler and releases any claim before the GameObject is
        // destroyed.
        clearTarget();
        Destroy(gameObject);
    }

    private void handleTarget(ICharacterTarget target)
    {
        var responsibleInterface = HandlerForTarget(target);
        if (responsibleInterface == null) return;

        // A target that its chosen handler now rejects is dropped, which also releases the claim.
        if (!responsibleInterface.IsValidTarget(target))
        {
            clearTarget();
            return;
        }

        responsibleInterface.Handle(target);

        var limitedTarget = target as ILimitedCharacterTarget;

        // Claims change only when the limited target changes: the character leaves the previous
        // limited target and joins the new one. Moving to a non-limited target just releases the
        // old claim.
        if (limitedTarget != lastTargetLimit)
        {
            lastTargetLimit?.Claimers.Remove(this);

            limitedTarget?.Claimers.Add(this);
        }

        lastTargetLimit = limitedTarget;
    }

    private void clearTarget()
    {
        lastTargetLimit?.Claimers.Remove(this);
        lastTargetLimit = null;
        CurrentTarget = null;
        currentTargetGO = null;
    }

    #endregion

    #region Movement

    public void MoveTowardsTarget(ICharacterTarget target)
    {
        MoveTowards(target.Position);
    }

    public void MoveTowards(Vector3 positon, bool forceRepath = false)
    {
        // The first step always re-enables movement, undoing Stay. The destination, repath rate
        // and forced repath are skipped when the new point is within 0.1 units (0.01 squared) of
        // the current destination.
        var offset = (pathfinder.destination - positon);

        pathfinder.CanMove = true;

        if (offset.sqrMagnitude <= 0.010000001f) return;

        pathfinder.destination = positon;

        var distance = math.distance(pathfinder.destination, myTransform.position);
        // The repath interval is the time needed to cover half the distance, clamped to 0.5–5 s
        // and doubled when not rendered. Example: 20 units at speed 2 gives 5 s, or 10 s
        // off-screen, and a speed of 0 gives infinity, which clamps to 5.
        pathfinder.RepathRate = Mathf.Clamp(distance / 2 / pathfinder.MaxSpeed, 0.5f, 5) * (RendererVisible ? 1 : 2);


        if (forceRepath) pathfinder.ForceRepath();
    }

    public Vector3 ChooseRandomTargetPosition()
    {
        // Picks a point within ±10 on each axis and snaps it to the nearest pathable position.
        // MoveTowardsRandomTarget reuses the last stored pick.
        randomTargetPosition = PathfindingHelper.ClosestPosition(myTransform.position +
            new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f)));

        return randomTargetPosition;
    }

    public void MoveTowardsRandomTarget()
    {
        MoveTowards(randomTargetPosition);
    }

    public void Stay()
    {
        pathfinder.CanMove = false;
    }

    public void Hide()
    {
        // Moves the character far away and disables pathfinding, which makes IsVisible false so
        // OnGridPosition reports the target's position. Show re-enables pathfinding but does not
        // move the character back.
        myTransform.position = Vector3.one * 1000;
        pathfinder.enabled = false;
    }

    public void Show()
    {
        pathfinder.enabled = true;
    }

    #endregion

    #region VisibilityCheck

    public bool IsVisible { get { return pathfinder != null && !pathfinder.Equals(null) && pathfinder.enabled; } }

    #endregion

    #region Help vars

    [SerializeField] private LayerMask targetLayers;
    private IPathfinder pathfinder;

    private IsVisible IsVisibleChecker;
    private CharacterRank _characterRank;

    private GameObject currentTargetGO;

    private bool hasVisibleChecker;

    private ILimitedCharacterTarget lastTargetLimit;
    private Transform myTransform;


    private Vector3 randomTargetPosition;
    private ITargetHandler[] targetHandlers;

    public VariableSound deathSound;

    private bool initialized;


    private CoroutineHandle findCurrentTargetCoroutine;
    private CoroutineHandle findNearbyTargetCoroutine;

    #endregion
}
