/*
 * Reads, during the draw step, the vertex and index buffers of the owner node's MeshData logic,
 * which builds them on demand.
 */
using ChaosEngine.GPU.Core;

namespace ChaosEngine.EngineCore.Graph.Logics
{
    public class MeshRenderer : NodeLogic
    {
        public MeshRenderer() : base("MeshRenderer")
        {
        }

        public override void OnDraw()
        {
            MeshData mesh = Owner.LogicMap["MeshData"] as MeshData;

            vDataBuffer vertexBuffer = mesh.VertexBuffer;
            vDataBuffer indexBuffer = mesh.IndexBuffer;
        }
    }
}
