/*
 * Lazily creates one shared GameObject pool for blood pixels. If the old pool is missing or its
 * Unity object was destroyed, it builds a new one on a new object.
 */
using PS.OptimizationTools;
using UnityEngine;

public class PixelBloodRecycling : MonoBehaviour
{
    private static GameObjectPool _bloodPool = null;

    public static GameObjectPool bloodPool
    {
        get
        {
            if (_bloodPool != null && !_bloodPool.Equals(null)) return _bloodPool;
            var gameObject = new GameObject("(System) Blood Recycling Pool");
            return _bloodPool = gameObject.AddComponent<GameObjectPool>();
        }
    }
}
