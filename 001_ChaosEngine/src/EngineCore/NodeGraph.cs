/*
 * Keeps a global registry of node graphs by name, plus one reserved entry marking the current
 * graph, and gives each graph a root built by its subclass.
 */
using System.Collections.Generic;

namespace ChaosEngine.EngineCore
{
    public abstract class NodeGraph : vObj
    {
        #region Nested Types

        public static class Current
        {
            /// <summary>
            /// Map of graphs
            /// </summary>
            public static Dictionary<string, NodeGraph> Map = new Dictionary<string, NodeGraph>();

            public static NodeGraph GetGraph(string name)
            {
                return Map[name];
            }

            public static NodeGraph GetCurrent()
            {
                // Throws if SetCurrent has never been called.
                return Map["_Current"];
            }

            public static void SetCurrent(NodeGraph graph)
            {
                if (Map.ContainsKey("_Current"))
                    Map.Remove("_Current");
                // The current graph sits under a reserved key in the same map as the named graphs.
                Map.Add("_Current", graph);
            }
        }
        #endregion

        #region Properties

        public string Name { get; set; }
        public GraphNode Root { get; set; }

        #endregion

        #region Public Constructors

        public NodeGraph(string name)
        {
            Name = name;
            // Throws if the name is already registered; CreateRoot then runs inside this base
            // constructor, before any derived constructor body.
            Current.Map.Add(name, this);
            Root = CreateRoot();
        }

        #endregion

        #region Public Abstract Methods

        public abstract GraphNode CreateRoot();

        #endregion

    }
}
