// A* Pathfinding Project stand-in: GraphUpdateObject, a bounded change to the graphs (working replacement).
using UnityEngine;

namespace Pathfinding
{
    public partial class GraphUpdateObject
    {
        public Bounds bounds;
        public bool updatePhysics = true;
        public bool resetPenaltyOnPhysics = true;
        public bool modifyWalkability;
        public bool setWalkability;
        public int addPenalty;
        public bool modifyTag;
        public int setTag;
        public bool requiresFloodFill = true;
        public NNConstraint nnConstraint = NNConstraint.None;

        public GraphUpdateObject()
        {
        }

        public GraphUpdateObject(Bounds b)
        {
            bounds = b;
        }

        public virtual void Apply(GraphNode node)
        {
            if (nnConstraint != null && !nnConstraint.Suitable(node))
            {
                return;
            }
            if (addPenalty != 0)
            {
                node.Penalty = (uint)Mathf.Max(0, (int)node.Penalty + addPenalty);
            }
            if (modifyWalkability)
            {
                node.Walkable = setWalkability;
            }
            if (modifyTag)
            {
                node.Tag = (uint)setTag;
            }
        }
    }
}
