// A* Pathfinding Project stand-in: NNConstraint and NNInfo, the nearest-node look-up's rules and result (working replacement).
using UnityEngine;

namespace Pathfinding
{
    public partial class NNConstraint
    {
        public bool constrainArea;
        public int area = -1;
        public bool constrainWalkability = true;
        public bool constrainDistance = true;

        public static NNConstraint Default => new NNConstraint();

        public static NNConstraint None => new NNConstraint
        {
            constrainWalkability = false,
            constrainArea = false,
            constrainDistance = false
        };

        /// <summary>
        /// This stub does not check tags or graph masks, unlike the library's Suitable, which also
        /// rejects nodes through constrainTags and graphMask.
        /// </summary>
        public virtual bool Suitable(GraphNode node)
        {
            if (node == null)
            {
                return false;
            }
            if (constrainWalkability && !node.Walkable)
            {
                return false;
            }
            if (constrainArea && area >= 0 && node.Area != area)
            {
                return false;
            }
            return true;
        }
    }

    public partial class PathNNConstraint : NNConstraint
    {
        public static new PathNNConstraint Default => new PathNNConstraint { constrainArea = true };

        public virtual void SetStart(GraphNode node)
        {
            if (node != null)
            {
                area = (int)node.Area;
            }
            else
            {
                constrainArea = false;
            }
        }
    }

    public partial struct NNInfo
    {
        public readonly GraphNode node;
        public readonly Vector3 position;

        public NNInfo(GraphNode node, Vector3 position)
        {
            this.node = node;
            this.position = position;
        }

        public static explicit operator Vector3(NNInfo ob)
        {
            return ob.position;
        }

        public static explicit operator GraphNode(NNInfo ob)
        {
            return ob.node;
        }
    }
}
