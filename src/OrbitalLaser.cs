/*
 * A laser that chases the nearest untargeted enemy within 40 units, deals damage through
 * ApplyDamageWhileActive for a set time, then fades and is pooled or destroyed. OnEnable starts
 * each run and sets its timers with DOVirtual. OrbitalLaserTarget markers on enemies keep lasers
 * from sharing a target, and a HasDied event switches the laser to a new one. Targets already
 * chased go into oldtargets so the same run does not pick them again. OnDisable unsubscribes and
 * clears this state so a pooled instance starts fresh.
 */
using System.Collections.Generic;
using DG.Tweening;
using PS.OptimizationTools;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;


public class OrbitalLaser : MonoBehaviour                                                                                      
{
    private StupidEnemy currentTarget;
    [SerializeField]
    private float duration = 30;
    private ApplyDamageWhileActive damageDealer;
    [SerializeField]
    private LayerMask enemySearchLayer;


    [SerializeField]
    private float movementSpeed = 1;

    /// <summary>
    /// Enemies this laser has already chased during the current run; cleared in OnDisable.
    /// </summary>
    private readonly List<StupidEnemy> oldtargets = new List<StupidEnemy>();
    private ParticleSystem[] particles;

    /// <summary>
    /// References are looked up only once, since pooled instances get OnEnable again on reuse.
    /// </summary>
    private bool foundReferences;

    private readonly float searchRadius = 40f;

    [SerializeField]
    private float startDelay = 1.5f;

    private readonly List<StupidEnemy> targetCache = new List<StupidEnemy>();

    private Transform myTransform;

    private AnimateShader shaderAnimator;

    private GameObjectPool pool;

    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    private IBuffAccounting buff;

    /// <summary>
    /// When set, StopLaser hands the object back to the DDPoolFactory pool instead of destroying
    /// it.
    /// </summary>
    [SerializeField]
    private bool returnToPool;

    [SerializeField]
    private bool disableTargetSearching;

    void OnEnable()
    {
        if (!foundReferences)
        {
            myTransform = transform;
            shaderAnimator = GetComponentInChildren<AnimateShader>();
            particles = GetComponentsInChildren<ParticleSystem>();
            damageDealer = GetComponent<ApplyDamageWhileActive>();

            IBuffAccountingProvider provider = GetComponent<IBuffAccountingProvider>();
            if (provider != null)
            {
                buff = provider.BuffAccounting;
            }

            if (returnToPool)
            {
                pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
            }

            foundReferences = true;
        }


        // Damage stays off until the start delay has passed.
        damageDealer.IsActive = false;
        if (!disableTargetSearching)
        {
            SearchTarget();
        }

        foreach (var particle in particles)
        {
            particle.Play();
        }

        // With the defaults, damage starts at 1.5 s, StopLaser runs at 31.5 s and the object
        // leaves 2 s later, at 33.5 s.
        DOVirtual.DelayedCall(startDelay, () => { damageDealer.IsActive = true; });
        DOVirtual.DelayedCall(duration + startDelay, StopLaser);
    }

    private void OnDisable()
    {
        // Unsubscribing and removing the marker frees the enemy for other lasers and keeps its
        // death from calling this disabled laser.
        if (currentTarget != null)
        {
            currentTarget.HasDied -= FindNewTarget;
            OrbitalLaserTarget marker = currentTarget.GetComponent<OrbitalLaserTarget>();
            if (marker != null)
            {
                Destroy(marker);
            }
        }

        oldtargets.Clear();
        currentTarget = null;
    }

    private void StopLaser()
    {
        // The 2 s delay lets the particles stop and the shader fade before removal.
        DOVirtual.DelayedCall(2f, () =>
        {
            if (returnToPool)
            {
                pool.ReturnInstance(transform);
            }
            else
            {
                Destroy(gameObject);
            }
        });
        foreach (var particle in particles)
        {
            particle.Stop();
        }

        damageDealer.IsActive = false;

        if (shaderAnimator != null)
            shaderAnimator.FadeAway();
    }


    private void SearchTarget()
    {
        // Remembers the previous target so findZombies skips it.
        if (currentTarget != null)
        {
            oldtargets.Add(currentTarget);
        }
        var newTarget = findZombies();
        // With no candidate, currentTarget is left as it was; Update searches again while it is
        // null or destroyed.
        if (newTarget == null)
        {
            return;
        }

        currentTarget = newTarget;
        if (currentTarget == null)
        {
            return;
        }

        // The marker claims this enemy, so findZombies in other lasers passes it over.
        currentTarget.gameObject.AddComponent<OrbitalLaserTarget>();

        // When the target dies, FindNewTarget picks the next one.
        currentTarget.HasDied += FindNewTarget;
    }

    private void FindNewTarget()
    {
        // Drops the subscription and marker of the dead target before searching; SearchTarget then
        // stores it in oldtargets.
        currentTarget.HasDied -= FindNewTarget;
        OrbitalLaserTarget marker = currentTarget.GetComponent<OrbitalLaserTarget>();
        if (marker != null)
        {
            Destroy(marker);
        }

        SearchTarget();
    }

    private StupidEnemy findZombies()
    {
        Vector3 position = myTransform.position;
        StupidEnemy[] allStupidEnemy = GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies;
        StupidEnemy result = null;
        // Tracks the closest valid enemy so far by squared distance.
        float currentSqrDistance = float.MaxValue;

        foreach (StupidEnemy stupidEnemy in allStupidEnemy)
        {
            // Distance uses only x and y.
            float distance = math.distancesq((float2)(Vector2)position, (float2)(Vector2)stupidEnemy.Position);
            // Rejects enemies farther than the best so far, beyond 40 units (1600 squared),
            // already chased in this run or marked by any laser.
            if (distance > currentSqrDistance || distance > searchRadius * searchRadius ||
                stupidEnemy == null || oldtargets.Contains(stupidEnemy) ||
                stupidEnemy.TryGetComponent(out OrbitalLaserTarget _))
            {
                continue;
            }

            result = stupidEnemy;
            currentSqrDistance = distance;
        }

        return result;
    }


    // Update is called once per frame
    void Update()
    {
        // With searching off, the laser stays where it was placed.
        if (disableTargetSearching)
        {
            return;
        }

        // Both checks treat a destroyed target as missing and search again each frame.
        if (currentTarget == null || currentTarget.Equals(null))
        {
            SearchTarget();
            return;
        }

        Vector3 position = myTransform.position;

        Vector3 toTarget = currentTarget.Position - position;

        // Moves movementSpeed units per second straight toward the target, e.g. speed 1 at 60 fps
        // moves about 0.017 units per frame.
        position += movementSpeed * Time.deltaTime * toTarget.normalized;

        myTransform.position = position;
    }
}
