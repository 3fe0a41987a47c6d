/*
 * Builds a tree of named nodes, each holding logic objects keyed by the type string they report,
 * and drives lifecycle calls down it. Each lifecycle method first calls the same-named method on
 * the node's own logic objects, then recurses into child nodes, so a parent's logic runs before
 * its descendants'. Logic objects are called through dynamic dispatch, so each needs a _TYPE
 * value, a settable Owner and every lifecycle method, or the call fails at run time.
 */
using System.Collections.Generic;

namespace ChaosEngine.EngineCore
{
    public class GraphNode
    {
        #region Public Fields

        /// <summary>
        /// Children keyed by their Name; adding a second child with the same name under one parent
        /// makes AddNode throw.
        /// </summary>
        public Dictionary<string, GraphNode> Nodes = new Dictionary<string, GraphNode>();
        public Dictionary<string, object> LogicMap = new Dictionary<string, object>();

        #endregion

        #region Properties

        public string Name { get; set; }
        public GraphNode Parent { get; set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// A non-null parent attaches this node through AddNode, which also sets Parent; with a
        /// null parent the node stays a detached root.
        /// </summary>
        public GraphNode(string name, GraphNode parent)
        {
            Name = name;
            if (parent != null)
                parent.AddNode(this);
        }

        #endregion

        #region Public Methods

        public void AddLogic(dynamic logic)
        {
            // A second logic object with the same _TYPE makes Add throw, so a node holds at most
            // one logic per type.
            LogicMap.Add(logic._TYPE, logic);
            logic.Owner = this;
        }

        public NodeLogic GetLogic(string type)
        {
            // Throws if no logic has this type, or if the stored object is not a NodeLogic.
            return (NodeLogic)LogicMap[type];
        }

        public bool HasLogic(string type)
        {
            return LogicMap.ContainsKey(type);
        }

        public virtual void OnCreate()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnCreate();
            foreach (GraphNode node in Nodes.Values)
                node.OnCreate();
        }

        public virtual void OnLogic()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnLogic();

            foreach (GraphNode node in Nodes.Values)
                node.OnLogic();
        }

        public virtual void OnPostPhysics()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnPostPhysics();

            foreach (GraphNode node in Nodes.Values)
                node.OnPostPhysics();
        }

        public virtual void OnPreDraw()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnPreDraw();

            foreach (GraphNode node in Nodes.Values)
                node.OnPreDraw();
        }

        public virtual void OnDraw()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnDraw();

            foreach (GraphNode node in Nodes.Values)
                node.OnDraw();
        }

        public virtual void OnPostDraw()
        {
            foreach (dynamic d in LogicMap.Values)
                d.OnPostDraw();

            foreach (GraphNode node in Nodes.Values)
                node.OnPostDraw();
        }

        public virtual bool ShouldQuit()
        {
            // Stops at the first logic or descendant that asks to quit, so later ones are not
            // asked.
            foreach (dynamic d in LogicMap.Values)
                if (d.ShouldQuit()) return true;

            foreach (GraphNode node in Nodes.Values)
                if (node.ShouldQuit()) return true;

            return false;
        }

        /// <summary>
        /// Pass null at the top call to start a fresh list; that list is then threaded through the
        /// recursion and collects matches depth-first, this node before its children.
        /// </summary>
        public List<GraphNode> GetNodesWithLogic(string type, List<GraphNode> nodes)
        {
            if (nodes == null)
                nodes = new List<GraphNode>();

            if (LogicMap.ContainsKey(type))
                nodes.Add(this);
            foreach (GraphNode node in Nodes.Values)
                node.GetNodesWithLogic(type, nodes);

            return nodes;
        }

        public GraphNode AddNode(GraphNode node)
        {
            Nodes.Add(node.Name, node);
            node.Parent = this;
            return node;
        }

        #endregion
    }
}
