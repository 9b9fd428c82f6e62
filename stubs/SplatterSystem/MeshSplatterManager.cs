// Splatter System stand-in: the mesh splatter manager takes each splat and draws nothing (plain stand-in).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
    [Serializable]
    public partial class SplatterSettings
    {
        public float numBranchesMean = 3f;
        public float branchChildrenMean = 3f;
    }

    public partial class MeshSplatterManager : MonoBehaviour
    {
        public SplatterSettings defaultSettings = new SplatterSettings();

        public void Spawn(Vector3 position, Color color)
        {
            Spawn(position, Vector3.zero, color);
        }

        public void Spawn(Vector3 position, Vector3 direction, Color color)
        {
        }

        public void Clear()
        {
        }
    }

    public partial class BaseBranch : MonoBehaviour
    {
        public void UpdateFromExternal()
        {
        }
    }
}
