// A* Pathfinding Project stand-in: AstarData, the list of graphs of an AstarPath (working replacement).
using System;
using System.Collections.Generic;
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
            graph.graphIndex = (uint)list.Count;
            list.Add(graph);
            graphs = list.ToArray();
            return graph;
        }

        public T AddGraph<T>() where T : NavGraph
        {
            return (T)AddGraph(typeof(T));
        }

        public bool RemoveGraph(NavGraph graph)
        {
            int index = Array.IndexOf(graphs, graph);
            if (index < 0)
            {
                return false;
            }
            var list = graphs.ToList();
            list.RemoveAt(index);
            graphs = list.ToArray();
            for (int i = 0; i < graphs.Length; i++)
            {
                graphs[i].graphIndex = (uint)i;
            }
            return true;
        }

        public NavGraph FindGraph(Func<NavGraph, bool> predicate)
        {
            return graphs.FirstOrDefault(g => g != null && predicate(g));
        }

        public NavGraph FindGraphOfType(Type type)
        {
            return graphs.FirstOrDefault(g => g != null && type.IsInstanceOfType(g));
        }

        public IEnumerable<NavGraph> FindGraphsOfType(Type type)
        {
            return graphs.Where(g => g != null && type.IsInstanceOfType(g));
        }

        public int GetGraphIndex(NavGraph graph)
        {
            return Array.IndexOf(graphs, graph);
        }
    }
}
