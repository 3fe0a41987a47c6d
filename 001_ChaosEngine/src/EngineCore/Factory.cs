/*
 * Builds TransformNode instances that are attached to the given parent when they are constructed.
 * Mesh adds a MeshData sized by the vertex and triangle limits, then a MeshRenderer. FromLogic
 * attaches one logic object chosen by the caller.
 */
using ChaosEngine.EngineCore.Graph;
using ChaosEngine.EngineCore.Graph.Logics;
using ChaosEngine.GPU.Core;
using SlimDX;

namespace ChaosEngine.EngineCore
{
    public static class Factory
    {
        public static class Node
        {
            public static TransformNode Transform(TransformNode p, string name)
            {
                return new TransformNode(name, p);
            }
            public static TransformNode Mesh(TransformNode p, string name, int maxVert, int maxTri)
            {
                TransformNode node = new TransformNode(name, p);
                node.AddLogic(new MeshData(maxVert, maxTri));
                node.AddLogic(new MeshRenderer());
                return node;
            }
            /// <summary>
            /// Unlike Transform and Mesh, this takes the name before the parent.
            /// </summary>
            public static TransformNode FromLogic(string name, TransformNode p, dynamic logic)
            {
                TransformNode node = new TransformNode(name, p);
                node.AddLogic(logic);
                return node;
            }
        }
    }
}
