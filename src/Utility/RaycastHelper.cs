using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    public static class RaycastHelper
    {
        /// <summary>
        /// The nearest T among the first amount colliders of the overlap results, or null if none has one.
        /// </summary>
        public static T FindNearest<T>(Vector2 position, List<Collider2D> colliders, int amount) where T : class
        {
            T nearest = null;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < amount && i < colliders.Count; i++)
            {
                var candidate = colliders[i].GetComponent<T>();
                if (candidate == null)
                {
                    continue;
                }
                float distance = ((Vector2)colliders[i].transform.position - position).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = candidate;
                }
            }
            return nearest;
        }
    }
}
