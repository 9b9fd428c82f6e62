/*
 * Runs A* Pathfinding graph scans as coroutines, once at Start and again on each StartAsyncScan
 * call. When a scan ends, the optional callback runs, and GraphScanned is raised if requested.
 * UpdateBounds sends a bounded update straight to the active AstarPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class GraphUpdateManager : GameObjectSingleton<GraphUpdateManager>
{
    private readonly Queue<Bounds> boundsToUpdate = new Queue<Bounds>();

    private Coroutine boundUpdateRoutineReference;

    protected override bool dontDestroyOnLoad => false;

    public event Action GraphScanned;

    private void Start()
    {
        StartAsyncScan(false);
    }

    public void StartAsyncScan(bool useGraphScanCallback, Action scanFinishedCallback = null)
    {
        // Stopping all coroutines cancels any earlier scan still in progress, so only the newest
        // scan reaches its callback.
        StopAllCoroutines();
        StartCoroutine(ScanGraphs(useGraphScanCallback, scanFinishedCallback));
    }

    private IEnumerator ScanGraphs(bool useGraphScanCallback, Action scanFinishedCallback = null)
    {
        // Waits for any scan AstarPath is already running before starting its own.
        while (AstarPath.active.isScanning)
        {
            yield return null;
        }

        IEnumerable<Progress> asyncReturn = AstarPath.active.ScanAsync();

        // Enumerating ScanAsync advances the scan one step per frame; the progress values
        // themselves are ignored.
        foreach (Progress msg in asyncReturn)
        {
            yield return null;
        }

        scanFinishedCallback?.Invoke();
        if (useGraphScanCallback)
        {
            GraphScanned?.Invoke();
        }
    }

    private IEnumerator boundUpdateRoutine()
    {
        while (AstarPath.active.isScanning)
        {
            yield return null;
        }

        while (boundsToUpdate.Count != 0)
        {
            AstarPath.active.UpdateGraphs(boundsToUpdate.Dequeue());
            yield return null;
        }
    }


    public void UpdateBounds(Bounds b)
    {
        AstarPath.active.UpdateGraphs(b);
    }
}
