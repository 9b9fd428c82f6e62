// A* Pathfinding Project stand-in: AstarPath, the scene's pathfinding core: graphs, scans, graph updates, nearest node and the path queue (working replacement).
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public partial class AstarPath : VersionedMonoBehaviour
{
    public static AstarPath active;

    public AstarData data = new AstarData();

    private static readonly List<Path> pathQueue = new List<Path>();
    private static bool started;
    private readonly List<(GraphUpdateObject update, int frame)> pendingUpdates = new List<(GraphUpdateObject, int)>();
    private int scanDepth;
    private bool scannedOnce;

    public AstarPath()
    {
        EnsureStarted();
    }

    public NavGraph[] graphs => data.graphs;

    public bool isScanning => scanDepth > 0;

    private static void EnsureStarted()
    {
        if (started)
        {
            return;
        }
        started = true;
        EngineLoop.AddTicker(Tick, TickPhase.Update);
        EngineLoop.ResetHooks += () =>
        {
            active = null;
            pathQueue.Clear();
            EngineLoop.RemoveTicker(Tick);
            EngineLoop.AddTicker(Tick, TickPhase.Update);
        };
    }

    protected override void Awake()
    {
        active = this;
    }

    private void Start()
    {
        // This stub has no scanOnStartup switch, so the graphs are always scanned here unless a
        // scan has already run or is running.
        if (!scannedOnce && !isScanning)
        {
            Scan();
        }
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void Scan(NavGraph graphToScan = null)
    {
        foreach (var step in ScanAsync(graphToScan))
        {
        }
    }

    public void Scan(NavGraph[] graphsToScan)
    {
        foreach (var step in ScanAsync(graphsToScan))
        {
        }
    }

    public IEnumerable<Progress> ScanAsync(NavGraph graphToScan = null)
    {
        return ScanAsync(graphToScan == null ? null : new[] { graphToScan });
    }

    public IEnumerable<Progress> ScanAsync(NavGraph[] graphsToScan)
    {
        scanDepth++;
        try
        {
            var list = graphsToScan ?? data.graphs;
            for (int i = 0; i < list.Length; i++)
            {
                var graph = list[i];
                if (graph == null)
                {
                    continue;
                }
                foreach (var p in graph.ScanInternal())
                {
                    yield return new Progress((i + p.progress) / Math.Max(1, list.Length), "Scanning graph " + (i + 1) + " of " + list.Length + ": " + p.description);
                }
            }
            scannedOnce = true;
            yield return new Progress(1f, "Done");
        }
        finally
        {
            scanDepth--;
        }
    }

    public void UpdateGraphs(Bounds bounds)
    {
        UpdateGraphs(new GraphUpdateObject(bounds));
    }

    public void UpdateGraphs(Bounds bounds, float delay)
    {
        // The delay argument is ignored in this stub and the update is queued at once. The
        // library's overload waits that many seconds before queueing it.
        UpdateGraphs(new GraphUpdateObject(bounds));
    }

    public void UpdateGraphs(GraphUpdateObject ob)
    {
        pendingUpdates.Add((ob, Time.frameCount));
    }

    private void ApplyGraphUpdates(int beforeFrame)
    {
        for (int i = 0; i < pendingUpdates.Count;)
        {
            var pending = pendingUpdates[i];
            if (pending.frame >= beforeFrame)
            {
                i++;
                continue;
            }
            pendingUpdates.RemoveAt(i);
            foreach (var graph in data.graphs)
            {
                graph?.UpdateArea(pending.update);
            }
        }
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return GetNearest(position, NNConstraint.None);
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        var best = new NNInfo();
        float bestDist = float.PositiveInfinity;
        for (int i = 0; i < data.graphs.Length; i++)
        {
            var graph = data.graphs[i];
            if (graph == null)
            {
                continue;
            }
            var info = graph.GetNearest(position, constraint);
            if (info.node == null)
            {
                continue;
            }
            float d = (info.position - position).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = info;
            }
        }
        return best;
    }

    public static void StartPath(Path path, bool pushToFront = false)
    {
        EnsureStarted();
        path.PipelineState = PathState.PathQueue;
        if (pushToFront)
        {
            pathQueue.Insert(0, path);
        }
        else
        {
            pathQueue.Add(path);
        }
    }

    private static void Process(Path path)
    {
        path.PipelineState = PathState.Processing;
        path.Calculate();
        path.Return();
    }

    /// <summary>
    /// Every path in the queue is calculated in full during this one Update tick, on the main
    /// thread. The library can instead calculate paths on separate worker threads.
    /// </summary>
    private static void Tick()
    {
        if (active != null && !active.isDestroyed)
        {
            active.ApplyGraphUpdates(Time.frameCount);
        }
        var batch = pathQueue.ToArray();
        pathQueue.Clear();
        foreach (var path in batch)
        {
            try
            {
                Process(path);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
