using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// Root of a building or prop assembled from nested prefabs; its RectTransform spans the
    /// whole composite.
    /// </summary>
    public class CompositePrefab : MonoBehaviour
    {
    }
}
