// A* Pathfinding Project stand-in: GraphUpdateObject, a bounded change to the graphs (working replacement).
using UnityEngine;

namespace Pathfinding
{
    public partial class GraphUpdateObject
    {
        public Bounds bounds;

        public GraphUpdateObject()
        {
        }

        public GraphUpdateObject(Bounds b)
        {
            bounds = b;
        }
    }
}
