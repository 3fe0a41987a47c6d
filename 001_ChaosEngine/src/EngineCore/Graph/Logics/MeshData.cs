/*
 * Holds one mesh as flat, caller-filled arrays of positions, texture coordinates, normals and
 * indices, packed three floats per vertex except Normals, which packs nine. GetVertex and
 * SetVertex move one vertex between those arrays and a VertexImage using the same offsets, so a
 * vertex reads back as it was written. The IndexBuffer and VertexBuffer properties build GPU
 * buffers from the arrays through VividApp.GPU.Core on the first read, and on every read when
 * CacheBuffers is false.
 */
using ChaosEngine.GPU.Core;

namespace ChaosEngine.EngineCore.Graph.Logics
{
    public class MeshData : NodeLogic
    {
        public MeshData(int maxVertices, int maxTris) : base("MeshData")
        {
            // Capacity is fixed here, so a vertex index at or above maxVertices makes GetVertex
            // and SetVertex throw IndexOutOfRangeException.
            Vertices = new float[maxVertices * 3];
            UV = new float[maxVertices * 3];
            AuxUV = new float[maxVertices * 3];
            // Nine floats per vertex: normal, then tangent, then binormal.
            Normals = new float[maxVertices * 3 * 3];
            // Three indices per triangle.
            Indices = new int[maxTris * 3];

            CacheBuffers = true;
        }

        public float[] Vertices;
        public float[] UV;
        public float[] AuxUV;
        public float[] Normals;
        public int[] Indices;

        private bool mCacheBuffers;
        private vDataBuffer mIndexBuffer = null;
        private vDataBuffer mVertexBuffer = null;

        public struct VertexImage
        {
            public SlimDX.Vector3 Position;
            public SlimDX.Vector3 UV;

            public SlimDX.Vector3 Normal;
            public SlimDX.Vector3 Tangent, BiNormal;
        }
        public VertexImage GetVertex(int index)
        {
            VertexImage vi = new VertexImage();

            int vertexIndex = index * 3;
            vi.Position = new SlimDX.Vector3(Vertices[vertexIndex], Vertices[vertexIndex + 1], Vertices[vertexIndex + 2]);
            vi.UV = new SlimDX.Vector3(UV[vertexIndex], UV[vertexIndex + 1], UV[vertexIndex + 2]);

            // Scaling the position offset by three gives index * 9, the vertex's start in Normals;
            // index 2 reads position and UV at 6..8, normal at 18..20, tangent at 21..23 and
            // binormal at 24..26.
            vertexIndex = vertexIndex * 3;
            vi.Normal = new SlimDX.Vector3(Normals[vertexIndex], Normals[vertexIndex + 1], Normals[vertexIndex + 2]);
            vi.Tangent = new SlimDX.Vector3(Normals[vertexIndex + 3], Normals[vertexIndex + 4], Normals[vertexIndex + 5]);
            vi.BiNormal = new SlimDX.Vector3(Normals[vertexIndex + 6], Normals[vertexIndex + 7], Normals[vertexIndex + 8]);

            return vi;
        }
        public void SetVertex(int index, VertexImage vi)
        {
            SetVertex(index, vi.Position, vi.UV, vi.Normal, vi.Tangent, vi.BiNormal);
        }
        public void SetVertex(int index, SlimDX.Vector3 pos, SlimDX.Vector3 uv, SlimDX.Vector3 norm, SlimDX.Vector3 tan, SlimDX.Vector3 bi)
        {
            int vertexIndex = index * 3;
            Vertices[vertexIndex]     = pos.X;
            Vertices[vertexIndex + 1] = pos.Y;
            Vertices[vertexIndex + 2] = pos.Z;

            UV[vertexIndex]     = uv.X;
            UV[vertexIndex + 1] = uv.Y;
            UV[vertexIndex + 2] = uv.Z;

            vertexIndex*= 3;
            Normals[vertexIndex]     = norm.X;
            Normals[vertexIndex + 1] = norm.Y;
            Normals[vertexIndex + 2] = norm.Z;

            Normals[vertexIndex + 3] = tan.X;
            Normals[vertexIndex + 4] = tan.Y;
            Normals[vertexIndex + 5] = tan.Z;

            Normals[vertexIndex + 6] = bi.X;
            Normals[vertexIndex + 7] = bi.Y;
            Normals[vertexIndex + 8] = bi.Z;
        }

        public bool CacheBuffers { get { return mCacheBuffers; } set { mCacheBuffers = value; } }
        public vDataBuffer IndexBuffer 
        {
            get 
            {
                // With caching on, the buffer is built only on the first read; with it off, each
                // read frees the previous buffer and builds a new one from Indices.
                if (mIndexBuffer == null || !CacheBuffers)
                {
                    if (mIndexBuffer != null)
                        mIndexBuffer.FreeData();

                    mIndexBuffer = VividApp.GPU.Core.CreateIndexBuffer(this.Indices);
                }

                return mIndexBuffer;
            }
        }
        public vDataBuffer VertexBuffer 
        {
            get
            {
                if (mVertexBuffer == null || !CacheBuffers)
                {
                    if (mVertexBuffer != null)
                        mVertexBuffer.FreeData();

                    // Normals goes in whole, at nine floats per vertex, beside the three-float
                    // Vertices and UV; AuxUV is not passed.
                    mVertexBuffer = VividApp.GPU.Core.CreateVertexBuffer(this.Vertices, this.UV, this.Normals);
                }

                return mVertexBuffer;
            }
        }
    }
}
