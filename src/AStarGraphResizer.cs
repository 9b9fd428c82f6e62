/*
 * Keeps one grid graph of the AstarPath on this object sized to the generated map. Each MapResized
 * event from the map generation coordinator recomputes the node counts from the new bounds and
 * recenters the graph on them.
 */
using MapGeneration;
using Pathfinding;
using UnityEngine;

public class AStarGraphResizer : MonoBehaviour {
    [SerializeField] int mapGraphIndex;
    
    AstarPath astar;
    MapGenerationCoordinator mapgen;
    
    void Start() {
        astar = GetComponent<AstarPath>();
        mapgen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
        mapgen.MapResized += MapResized;
    }

    void OnDestroy() {
        if(mapgen != null) {
            mapgen.MapResized -= MapResized;
        }
    }

    void MapResized(Bounds bounds) {
        // A graph at this index that is not a GridGraph is left unchanged.
        if (astar.graphs[mapGraphIndex] is GridGraph gridGraph) {
            Debug.Log($"map is {bounds.size.x}x{bounds.size.y}");
            float nodeSize = gridGraph.nodeSize;
            // Bounds x and y become width and length in nodes: a 20x10 map with node size 0.5
            // gives 40x20.
            int width = Mathf.RoundToInt(bounds.size.x / gridGraph.nodeSize);
            int length = Mathf.RoundToInt(bounds.size.y / gridGraph.nodeSize);
            gridGraph.SetDimensions(width, length, nodeSize);
            gridGraph.center = bounds.center;
        }
    }
}
