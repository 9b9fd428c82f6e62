/*
 * Places a barricade whose child destroyable gets health scaled by the zombie threat level, and
 * asks the pathfinding graph to update inside graphBounds when enabled. RemoveBarricade turns off
 * the obstacles and the destroyable, requests the same graph update, and raises WasRemoved.
 */
using System;
using Pathfinding;
using UnityEngine;

public class CarBarricade : MonoBehaviour
{
    private DestroyableHouse destroyable;
    [SerializeField] private Collider2D graphBounds;
    private GraphUpdateManager graphManager;
    [SerializeField] private Transform obstacleHolder;

    public event Action WasRemoved;

    public GraphNode[] Nodes { get; set; }

    public void RemoveBarricade()
    {
        obstacleHolder.gameObject.SetActive(false);
        // The update is requested after the obstacles are turned off, so the area is rescanned
        // without them.
        updateGraph();

        destroyable.gameObject.SetActive(false);
        WasRemoved?.Invoke();
    }
    
    private void OnEnable()
    {
        setupDestroyable();
        updateGraph();
    }

    private void updateGraph()
    {
        // Only the area covered by the graphBounds collider is updated, not the whole graph.
        GameObjectSingleton<GraphUpdateManager>.Instance.UpdateBounds(graphBounds.bounds);
    }
    private void setupDestroyable()
    {
        destroyable = GetComponentInChildren<DestroyableHouse>();
        
        // Health is 200 plus 500 per threat level; at threat level 2 that is 200 + 1000 = 1200.
        destroyable.SetHealth(200 + 500 * GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel);
    }
    
}
