/*
 * An abstract enemy that wanders to random reachable points, or follows ForcedTarget when one is
 * set. Health and speed come from its ZombieType at Start. DealDamage raises BeforeDamage and
 * ReceivedDamage, and on death plays a sound, calls the subclass's OnDeath and destroys the
 * object. Update pushes movementSpeed to the pathfinder every frame, so StopMoving's temporary
 * zero takes effect there.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class TreasureZombie : MonoBehaviour, IEnemy
{
    #region inspectors

    [SerializeField]
    private float _priority = 1;
    [SerializeField]
    private VariableSound deathSound;
    [SerializeField]
    private int level;
    [SerializeField]
    private ZombieType typeStats;

    #endregion

    #region privates

    private float currentHealth;
    private bool hasTarget;
    private float levelStatsMultiplier = 0.15f;
    
    private float movementSpeed;
    private Pathfinding.AIPathDD pathfinder;
    private SpriteRenderer renderer;
    private float startHealth;
    private Vector3 targetPosition;
    private Transform targetTransform;

    #endregion

    protected abstract void OnDeath();

    public Transform ForcedTarget { get; set; }

    #region properties

    public bool IsStopped => movementSpeed == 0;

    public float MeleeRange => typeStats.MeleeRange;

    private bool isDead => currentHealth <= 0;

    #endregion
    
    public Vector3 Position => transform.position;

    public void DealDamage(Damage damage)
    {
        // Ignoring hits once dead keeps OnDeath and Destroy from running twice.
        if (isDead)
            return;
        // Raised before subtracting, so handlers see health before the hit.
        BeforeDamage?.Invoke(this, damage);
        currentHealth -= damage.damage;

        ReceivedDamage?.Invoke(this, damage);

        if (isDead)
        {
            if (deathSound != null)
                GameObjectSingleton<SoundSpawner>.Instance.PlaySound(deathSound, transform.position, 1);
            OnDeath();
            Destroy(gameObject);
        }
    }

    public void SetForcedTarget(Transform t)
    {
        ForcedTarget = t;
    }

    #region ZomibeMovementStuff Coroutines    

    public void StopMoving(float duration)
    {
        StartCoroutine(stopForDuration(duration));
    }

    private IEnumerator stopForDuration(float duration)
    {
        // A second stop during a stop is ignored, so zero is never saved as the speed to restore;
        // a 2 s stop followed by a 1 s stop resumes at 2 s.
        if (movementSpeed == 0)
            yield break;

        var oldmovSpeed = movementSpeed;
        movementSpeed = 0;
        yield return new WaitForSeconds(duration);
        movementSpeed = oldmovSpeed;
    }

    #endregion

    #region UnityCalls

    private void Awake()
    {
        // Gore setup is always added; the spawn event trigger only when not already present.
        gameObject.AddComponent<DeathGoreEnemySetup>();
        if (!gameObject.TryGetComponent(out TriggerEnemySpawnEvent _))
        {
            gameObject.AddComponent<TriggerEnemySpawnEvent>();
        }
    }

    private void Start()
    {
        pathfinder = GetComponent<Pathfinding.AIPathDD>();
        renderer = GetComponentInChildren<SpriteRenderer>();

        // startHealth is the base for RemainingLifePercentage.
        currentHealth = typeStats.MaxHealth;
        startHealth = currentHealth;
        movementSpeed = typeStats.MovementSpeed;
    }

    private void Update()
    {
        if (hasTarget || ForcedTarget != null)
        {
            // The flip uses last frame's target when following ForcedTarget, since the position is
            // refreshed just after.
            renderer.flipX = targetPosition.x < transform.position.x;

            if (ForcedTarget != null)
                targetPosition = ForcedTarget.position;

            MoveTowards(targetPosition);

            // Arrival counts only with a wander target; it raises OnReachedDestination and picks
            // the next point.
            if (Vector3.Distance(transform.position, targetPosition) <= MeleeRange && hasTarget)
            {
                OnReachedDestination?.Invoke();
                findNewTarget();
            }
        }
        else
        {
            // With no target, a search runs every frame until one succeeds.
            findNewTarget();
        }

        pathfinder.maxSpeed = movementSpeed;
    }

    #endregion

    #region AIhelper

    private void findNewTarget()
    {
        hasTarget = false;

        // Try some different circle sizes in case the target is unreachable
        for (var i = 0; i < 3; i++)
        {
            // Search radii are 40, 30 and 20; if none is reachable, hasTarget stays false.
            Vector2 randomSpot = (Vector2) transform.position + Random.insideUnitCircle * (40 - i * 10);

            targetPosition = PathfindingHelper.ClosestPosition(randomSpot);

            if (!transform.position.IsReachableFrom(targetPosition))
                continue;

            hasTarget = true;
            break;
        }
    }

    private void MoveTowards(Vector3 positon)
    {
        // One helper GameObject is created on first use and reused as the destination.
        if (targetTransform == null)
            targetTransform = new GameObject("Enemy Target").transform;

        targetTransform.position = positon;

        pathfinder.canMove = true;
        pathfinder.destination = targetTransform.position;
    }

    #endregion

    
    #region IDamagable

    public event System.Action<IDamagable, Damage> ReceivedDamage;
    public event System.Action<IDamagable, Damage> BeforeDamage;

    public bool IsCompletelyDamaged => isDead;

    /// <summary>
    /// Goes below zero when a hit overshoots the remaining health.
    /// </summary>
    public float RemainingLifePercentage => currentHealth / startHealth;
    #endregion

    #region IEnemy
    public event System.Action OnReachedDestination;
    
    public ZombieType TypeStats => typeStats;

    public float Priority
    {
        get { return _priority; }
        set { _priority = value; }
    }
    
    #endregion
}
