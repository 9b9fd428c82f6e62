// Splatter System stand-in: the mesh splatter manager records each splat instead of drawing it (plain stand-in).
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

    public partial struct Splat
    {
        public Vector3 Position;
        public Vector3 Direction;
        public Color Color;
        public float NumBranchesMean;
        public float BranchChildrenMean;
    }

    public partial class MeshSplatterManager : MonoBehaviour
    {
        public SplatterSettings defaultSettings = new SplatterSettings();

        public readonly List<Splat> Splats = new List<Splat>();

        public void Spawn(Vector3 position, Color color)
        {
            Spawn(position, Vector3.zero, color);
        }

        public void Spawn(Vector3 position, Vector3 direction, Color color)
        {
            Splats.Add(new Splat
            {
                Position = position,
                Direction = direction,
                Color = color,
                NumBranchesMean = defaultSettings.numBranchesMean,
                BranchChildrenMean = defaultSettings.branchChildrenMean
            });
        }

        public void Clear()
        {
            Splats.Clear();
        }
    }

    public partial class BaseBranch : MonoBehaviour
    {
        public int ExternalUpdates { get; private set; }

        public void UpdateFromExternal()
        {
            ExternalUpdates++;
        }
    }
}
