// A* Pathfinding Project stand-in: AstarData, the list of graphs of an AstarPath (working replacement).
using System;
using System.Linq;

namespace Pathfinding
{
    public partial class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];

        public GridGraph gridGraph => graphs.OfType<GridGraph>().FirstOrDefault();

        public NavGraph AddGraph(Type type)
        {
            var graph = (NavGraph)Activator.CreateInstance(type);
            var list = graphs.ToList();
            list.Add(graph);
            graphs = list.ToArray();
            return graph;
        }

        public T AddGraph<T>() where T : NavGraph
        {
            return (T)AddGraph(typeof(T));
        }
    }
}
