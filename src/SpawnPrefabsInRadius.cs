/*
 * Spawns prefab copies at a point and sends each one on a DOTween jump to a random spot within a
 * radius, snapped to a pathfindable position. The instance method reads the serialized amount,
 * prefab and radius. The static helpers accept arrays, pick a random prefab per copy and can use
 * the DDPoolFactory pool instead of Instantiate. Every path ends in ExplodeObjectTo, which places
 * the object at the origin before moving it.
 */
using DG.Tweening;
using UnityEngine;

public class SpawnPrefabsInRadius : MonoBehaviour
{
    [SerializeField] private int amount;
    [SerializeField] private GameObject prefab;

    [SerializeField] private float radius;
    [SerializeField] private bool usePooled = false;

    public int Amount { get => amount; set => amount = value; }
    public GameObject Prefab { get => prefab; set => prefab = value; }
    public float Radius { get => radius; set => radius = value; }

    public void SpawnPrefabs()
    {
        if (usePooled)
        {
            SpawnPrefabsPooled(transform.position, Amount, new []{Prefab}, Radius);
        }
        else
        {
            SpawnPrefabs(transform.position, Amount, new []{Prefab}, Radius);
        }
    }

    public static void SpawnPrefabs(Vector3 position, int amount, GameObject[] prefabs, float radius, bool dropImmediate = false)
    {
        for (int i = 0; i < amount; i++)
        {
            var instance = Instantiate(prefabs[UnityEngine.Random.Range(0, prefabs.Length)], position, Quaternion.identity);
            ExplodeObjectToRandomPosition(instance, position, radius, dropImmediate);
        }
    }

    /// <summary>
    /// Spawns one copy of each array entry rather than a random pick per copy.
    /// </summary>
    public static void SpawnMultiplePrefabs(Vector3 position, GameObject[] prefabs, float radius, bool dropImmediate = false)
    {
        foreach (var prefab in prefabs)
        {
            var instance = Instantiate(prefab, position, Quaternion.identity);
            ExplodeObjectToRandomPosition(instance, position, radius, dropImmediate);

        }
    }

    public static void SpawnPrefabsPooled(Vector3 position, int amount, GameObject[] prefabs, float radius, bool dropImmediate = false)
    {
        for (int i = 0; i < amount; i++)
        {
            // The callback positions the pooled transform at the origin.
            var instance = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(
                prefabs[UnityEngine.Random.Range(0, prefabs.Length)].transform, t =>
                {
                    t.SetPositionAndRotation(position, Quaternion.identity);
                });
            ExplodeObjectToRandomPosition(instance, position, radius, dropImmediate);
        }
    }

    public static Transform SpawnSinglePrefabPooled(Vector3 position, GameObject prefab, float radius)
    {
        var instance = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(
            prefab.transform, t =>
            {
                t.SetPositionAndRotation(position, Quaternion.identity);
            });
        ExplodeObjectToRandomPosition(instance, position, radius);
        return instance;
    }

    public static void ExplodeObjectToRandomPosition(GameObject instance, Vector3 position, float radius, bool immediate = false)
    {
        ExplodeObjectToRandomPosition(instance.transform, position, radius, immediate);
    }

    public static void ExplodeObjectToRandomPosition(Transform instance, Vector3 position, float radius, bool immediate = false)
    {
        // The destination is 2D, so its z becomes 0 when it is passed on as a Vector3.
        var destination = UnityEngine.Random.insideUnitCircle * radius + (Vector2) position;
        ExplodeObjectTo(instance, position, destination, immediate);
    }

    public static void ExplodeObjectTo(Transform instance, Vector3 origin, Vector3 destination, bool immediate = false)
    {
        instance.transform.position = origin;
        destination = PathfindingHelper.ClosestPosition(destination);
        if (!immediate)
        {
            // Duration is 0.25 seconds per unit of distance, clamped to 0.5..100: 6 units take 1.5
            // s and 1 unit takes 0.5 s.
            var duration = Mathf.Clamp(Vector2.Distance(origin, destination) * 0.25f, 0.5f, 100f);
            // The integer range excludes 4, so the jump bounces 1 to 3 times.
            var jumpAmount = UnityEngine.Random.Range(1, 4);
            instance.transform.DOJump(destination, 0.5f, jumpAmount, duration, false);
        }
        else
        {
            // Immediate mode skips the tween and places the object directly on the snapped
            // destination.
            instance.transform.position = destination;
        }
    }
}
