using System;
using UnityEngine;

namespace Configuration
{
    /// <summary>
    /// A droppable item prefab and its weight in a drop list.
    /// </summary>
    [Serializable]
    public struct WeightedItem
    {
        public GameObject itemPrefab;

        public float weight;
    }
}
