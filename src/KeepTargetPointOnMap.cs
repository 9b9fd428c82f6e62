using MapGeneration;
using UnityEngine;

/// <summary>
/// Keeps the camera's target point inside the map's bounds while enabled.
/// </summary>
public class KeepTargetPointOnMap : MonoBehaviour
{
    private MapGenerationCoordinator mapGen;
    private Bounds mapBounds;
    private bool hasBounds;

    private void Awake()
    {
        findMapGeneration();
    }

    private void OnEnable()
    {
        findMapGeneration();
    }

    private void OnDestroy()
    {
        if (mapGen != null)
        {
            mapGen.MapResized -= MapResized;
        }
    }

    private void findMapGeneration()
    {
        if (mapGen != null)
        {
            return;
        }

        mapGen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
        if (mapGen == null)
        {
            return;
        }

        mapGen.MapResized += MapResized;
        if (mapGen.HasMap)
        {
            MapResized(mapGen.MapBounds);
        }
    }

    private void MapResized(Bounds bounds)
    {
        mapBounds = bounds;
        hasBounds = true;
    }

    /// <summary>
    /// Moves the point onto the map at once.
    /// </summary>
    public void Activate()
    {
        findMapGeneration();
        transform.position = ClosestPointOnMap(transform.position);
    }

    /// <summary>
    /// The nearest point inside the map's bounds; before any map exists the point is unchanged.
    /// </summary>
    public Vector3 ClosestPointOnMap(Vector3 position)
    {
        if (!hasBounds)
        {
            return position;
        }
        return new Vector3(
            Mathf.Clamp(position.x, mapBounds.min.x, mapBounds.max.x),
            Mathf.Clamp(position.y, mapBounds.min.y, mapBounds.max.y),
            position.z);
    }

    private void LateUpdate()
    {
        transform.position = ClosestPointOnMap(transform.position);
    }
}
