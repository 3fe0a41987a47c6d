/*
 * Keeps a global name-to-graph registry and a tree of named nodes. Constructing a graph registers
 * it under its name and then asks the subclass for its root; a separate "_Current" entry points at
 * whichever graph SetCurrent last received. Nodes hook themselves under a parent at construction,
 * keyed by name in that parent's Nodes map.
 */
using System;
using System.Collections.Generic;

namespace ChaosEngine.EngineCore
{
    public abstract class vGraph : vObj
    {
        // Members
        private String _Name;
        private vGraphNode _Root;

        // Class Members.
        public static class Current
        {
            public static Dictionary<String, vGraph> Map = new Dictionary<String, vGraph>();

            public static vGraph GetGraph(String name)
            {
                return Map[name];
            }

            public static void SetCurrent(vGraph graph)
            {
                // Removes first because Add throws on an existing key; GetGraph("_Current") then
                // returns the newest graph.
                if (Map.ContainsKey("_Current"))
                {
                    Map.Remove("_Current");
                }

                Map.Add("_Current", graph);
            }
        }

        // Properties
        public String Name { get { return _Name; } set { _Name = value; } }
        public vGraphNode Root { get { return _Root; } set { _Root = value; } }

        // Methods
        public vGraph(String name)
        {
            Name = name;
            // Throws on a duplicate graph name before the root exists. Name is set first because
            // CreateRoot runs here, ahead of any subclass constructor body, and vTransformGraph
            // builds the root's name from it.
            Current.Map.Add(name, this);
            Root = CreateRoot();
        }

        // Virtual Methods
        public abstract vGraphNode CreateRoot();
    }

    public class vGraphNode
    {
        // Members
        private String _Name;
        private Dictionary<String, vGraphNode> _Nodes = new Dictionary<String, vGraphNode>();
        private vGraphNode _Parent;

        // Properties
        public String Name { get { return _Name; } set { _Name = value; } }
        public Dictionary<String, vGraphNode> Nodes { get { return _Nodes; } set { _Nodes = value; } }
        public vGraphNode Parent { get { return _Parent; } set { _Parent = value; } }

        // Methods
        public vGraphNode(String name, vGraphNode parent)
        {
            Name = name;
            if (parent != null)
            {
                parent.AddNode(this);
            }
        }

        public vGraphNode AddNode(vGraphNode node)
        {
            // Sibling names must be unique, or Add throws and the parent link is never set.
            Nodes.Add(node.Name, node);
            node.Parent = this;

            return node;
        }
    }
}
