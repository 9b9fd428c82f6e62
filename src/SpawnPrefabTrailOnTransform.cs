/*
 * Leaves a trail of pooled prefab instances at the parent's position. StartSpawning shows a world
 * feedback icon, then a coroutine places an instance every delayBetweenSpawns seconds for
 * spawningDuration seconds. A spot is skipped when any collider within colliderCheckRadius carries
 * a FireTrail, so instances do not stack on one place.
 */
using System.Collections;
using System.Collections.Generic;
using PS.OptimizationTools;
using UnityEngine;

public class SpawnPrefabTrailOnTransform : MonoBehaviour
{
    [SerializeField]
    private Transform parent;

    [SerializeField]
    private Transform prefab;

    [SerializeField]
    private float spawningDuration = 20;

    [SerializeField]
    private float delayBetweenSpawns = 0.2f;

    [SerializeField]
    private float colliderCheckRadius = 0.2f;

    /// <summary>
    /// Shared by all instances; each overlap query refills it and it is read straight away.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    private GameObjectPool pool;

    [SerializeField]
    private BaseItemDefinition itemRef;

    [SerializeField]
    private float feedbackShowTime;

    private ItemFeedbackManager itemFeedbackManager;

    /// <summary>
    /// NoFilter makes the overlap check include colliders on every layer, triggers among them.
    /// </summary>
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    private void Start()
    {
        // The pool is fetched in Start, and TryToPlacePrefab relies on it.
        pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
    }

    public void SetPrefab(Transform _prefab) 
    {
        prefab = _prefab;
    }

    public void StartSpawning()
    {
        if(itemFeedbackManager == null)
        {
            itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }
        itemFeedbackManager.PlaceWorldFeedbackOnPivot(itemRef.Icon, feedbackShowTime, parent, true);
        // Stops any trail already running, so calling again restarts the full duration.
        StopAllCoroutines();
        StartCoroutine(SpawningRoutine());
    }

    IEnumerator SpawningRoutine()
    {
        var timeStartedSpawning = Time.time;
        // A single WaitForSeconds is reused for every step; 20 s with 0.2 s gives about 100
        // placement attempts.
        var wait = new WaitForSeconds(delayBetweenSpawns);
        while (Time.time < (timeStartedSpawning + spawningDuration))
        {
            TryToPlacePrefab();
            yield return wait;
        }
    }

    private void TryToPlacePrefab()
    {
        var count = Physics2D.OverlapCircle(parent.position, colliderCheckRadius, contactFilter2D, overlapCache);
        for (int i = 0; i < count; i++)
        {
            FireTrail fireTrail;
            if (overlapCache[i].TryGetComponent(out fireTrail))
            {
                // Any FireTrail in range cancels this attempt only; the loop tries again after the
                // next wait.
                return;
            }
        }
        // Requested with no parent, so placed instances stay where they are as the parent moves.
        var particle = pool.RequestInstance(prefab, null, true);
        particle.position = parent.position;
    }
}
