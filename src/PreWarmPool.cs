/*
 * Fills the shared object pool ahead of use by requesting a set number of instances of each
 * prefab, spread over several frames, and then returning them all to the pool. Prewarming runs on
 * Start unless justOnRequest is set. By default it is registered as a loading-screen action, whose
 * callback fires once every set has finished. Each set runs as its own coroutine on this
 * component, so all sets progress side by side. PerformCooldown clears the pool of each configured
 * prefab type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreWarmPool : MonoBehaviour
{
    [SerializeField]
    private PrePoolSet[] prePoolSets;

    [SerializeField]
    private int framesToSplitOn;

    [SerializeField]
    private bool justOnRequest;

    [SerializeField]
    private bool useLoadingScreen = true;

    private void Start()
    {
        if (justOnRequest) return;
        PerformPrewarming();
    }

    /// <summary>
    /// Instantiates the objects to prepool, spread over several frames, and returns them to the pool. Big performance difference when in game! <br/>
    /// Probably a good idea to call this on level start, inside a loading screen.
    /// </summary>
    public void PerformPrewarming()
    {
        if (useLoadingScreen)
        {
            GameObjectSingleton<TransitionManager>.Instance
                                                  .RegisterActionForLoadingScreen(callback =>
                                                   {
                                                       PerformPrewarmingInternal(callback);
                                                   });
            return;
        }

        PerformPrewarmingInternal();
    }

    private void PerformPrewarmingInternal(Action doneCallback = null)
    {
        var setsLoaded = 0;
        var setsNeeded = prePoolSets.Length;
        // With no sets, no coroutine would ever call back, so the callback fires here directly.
        if (setsNeeded == 0) doneCallback?.Invoke();

        foreach (var prePoolSet in prePoolSets)
            preWarm(prePoolSet, () =>
            {
                // Counts finished sets so that only the last one invokes the callback, and nulling
                // it ensures it is called only once.
                if (++setsLoaded < setsNeeded) return;
                doneCallback?.Invoke();
                doneCallback = null;
            });
    }

    /// <summary>
    /// Removes all entities that this script has prepooled.
    /// </summary>
    public void PerformCooldown()
    {
        foreach (var prePoolSet in prePoolSets)
            cooldown(prePoolSet);
    }

    private IEnumerator deferRoutine(PrePoolSet s, Action callback)
    {
        var poolBackList = new List<Transform>();
        var quantityPerFrame = (float) s.quantity / framesToSplitOn;
        // Rounds the per-frame amount up and shrinks the frame count to match. For example, a
        // quantity of 10 over 4 frames gives 2.5 per frame, so 3 per frame over ceil(4 × 2.5 / 3)
        // = 4 frames, which creates 3, 3, 3 and then 1.
        var amountPerSplit = Mathf.CeilToInt(quantityPerFrame);

        var quantityPerFrameSplitMultiplier = quantityPerFrame / amountPerSplit;
        var actualFramesToSplitOn = Mathf.CeilToInt(framesToSplitOn * quantityPerFrameSplitMultiplier);

        //If one split already covers the whole quantity, a single frame is enough
        if (amountPerSplit >= s.quantity) actualFramesToSplitOn = 1;

        var total = 0;
        for (var i = 0; i < actualFramesToSplitOn; i++)
        {
            for (var j = 0; j < amountPerSplit; j++)
            {
                // Every instance stays requested until the whole quantity exists, and then they
                // all go back together.
                var instance
                    = GameObjectSingleton<DDPoolFactory>.Instance
                                                    .Pool.RequestInstance(s.prefabToPool.transform, null, false);
                poolBackList.Add(instance);

                // Stops inside the frame once the quantity is reached, so the last frame can
                // create fewer than amountPerSplit.
                if (++total == s.quantity)
                    break;
            }

            if (total == s.quantity)
                break;

            // Waits one frame between batches.
            yield return null;
        }

        foreach (var transform in poolBackList)
            GameObjectSingleton<DDPoolFactory>.Instance
                                              .Pool.ReturnInstance(transform);

        callback?.Invoke();
    }

    public void Prewarm(Transform prefab, int quantity, Action callback)
    {
        // Lets callers prewarm any prefab without a configured set; it starts right away, without
        // the loading screen.
        preWarm(new PrePoolSet() {prefabToPool = prefab.gameObject, quantity = quantity}, callback);
    }

    private void preWarm(PrePoolSet s, Action callback)
    {
        StartCoroutine(deferRoutine(s, callback));
    }

    private void cooldown(PrePoolSet s)
    {
        GameObjectSingleton<DDPoolFactory>.Instance
                                          .Pool.ClearType(s.prefabToPool.transform);
    }
}
