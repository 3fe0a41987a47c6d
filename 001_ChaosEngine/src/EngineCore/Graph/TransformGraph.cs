/*
 * A node graph whose root is a parentless TransformNode named after the graph plus "_root".
 */
using SlimDX;

namespace ChaosEngine.EngineCore.Graph
{
    public class TransformGraph : NodeGraph
    {
        public TransformGraph(string name)
            : base(name)
        {
        }


        public override GraphNode CreateRoot()
        {
            return new TransformNode(Name + "_root", null);
        }
    }
}
