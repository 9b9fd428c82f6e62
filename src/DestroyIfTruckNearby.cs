/*
 * Destroys this object when the survivor truck appears on the map within destroyRange plus the
 * truck's MapMoveDistance of it.
 */
using UnityEngine;
using DG.Tweening;

public class DestroyIfTruckNearby : MonoBehaviour
{
    private const float destroyRange = 3f;

    private SurvivorTruck truck;

    private void Start()
    {
        truck = SingletonLookup.Instance.InstanceOfType<SurvivorTruck>();

        if (truck != null)
            truck.OnAppearedOnMap += CheckForDestroy;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the truck's event holds no handler on a destroyed object.
        if (truck != null)
            truck.OnAppearedOnMap -= CheckForDestroy;
    }

    public void CheckForDestroy(Vector3 truckPosition)
    {
        // Converting to Vector2 drops z, so only the XY distance counts.
        var distance = Vector2.Distance(transform.position, truckPosition);
        if (distance < destroyRange + truck.MapMoveDistance)
        {
            Destroy(gameObject);
        }
    }
}
