using System;
using System.IO;
using System.Linq;
using ChaosEngine.EngineCore;
using ChaosEngine.EngineCore.Graph;
using ChaosEngine.EngineCore.Graph.Logics;
using ChaosEngine.GPU.Core;
using SlimDX;
using Format = SlimDX.DXGI.Format;
using Xunit;

namespace ChaosEngine.Tests
{
    public class GpuTests
    {
        /// <summary>
        /// Reads the bytes the stub buffer copied as 4-byte values, so T must be int or float; for
        /// example, 12 bytes give 3 values.
        /// </summary>
        static T[] Contents<T>(vDataBuffer buffer)
        {
            byte[] bytes = ((dynamic)buffer).Data.Bytes;
            T[] values = new T[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);
            return values;
        }

        [Theory]
        [InlineData("DX10")]
        [InlineData("DX11")]
        public void MeshBuffersAreCachedOrRebuilt(string api)
        {
            Backend.ResetRegistries();
            VividApp.GPU.Core = Backend.Embedded(api);
            TransformNode root = (TransformNode)new TransformGraph("scene").Root;
            MeshData mesh = (MeshData)Factory.Node.Mesh(root, "triangle", 3, 1).GetLogic("MeshData");
            for (int i = 0; i < 3; i++)
                mesh.SetVertex(i, new Vector3(i, 1, 2), new Vector3(3, 4, i), new Vector3(5, i, 6),
                    new Vector3(i, 7, 8), new Vector3(9, 10, i));
            mesh.Indices = new[] { 0, 2, 1 };

            MeshData.VertexImage second = mesh.GetVertex(1);
            // Vertex 1 hands back its five vectors in the order SetVertex took them, with i = 1 in
            // its slots.
            Assert.Equal(new[] { 1f, 1, 2, 3, 4, 1, 5, 1, 6, 1, 7, 8, 9, 10, 1 }, new[] { second.Position, second.UV,
                second.Normal, second.Tangent, second.BiNormal }.SelectMany(v => new[] { v.X, v.Y, v.Z }));

            root.OnDraw();
            vDataBuffer vertices = mesh.VertexBuffer, indices = mesh.IndexBuffer;
            Assert.Equal(new[] { 0, 2, 1 }, Contents<int>(indices));
            // Three vertices of five 4-float vectors each make 3 × 20 = 60 floats.
            Assert.Equal(60, Contents<float>(vertices).Length);
            root.OnDraw();
            Assert.Same(vertices, mesh.VertexBuffer);
            Assert.Same(indices, mesh.IndexBuffer);

            mesh.CacheBuffers = false;
            dynamic old = ((dynamic)vertices).Data;
            // With caching off, reading VertexBuffer builds a new buffer; by then the former one's
            // stub buffer is disposed and its Data cleared.
            Assert.NotSame(vertices, mesh.VertexBuffer);
            Assert.True(old.Disposed);
            Assert.Null(((dynamic)vertices).Data);
            // Each read of IndexBuffer now builds another buffer.
            Assert.NotSame(mesh.IndexBuffer, mesh.IndexBuffer);
        }

        [Theory]
        [InlineData("DX10")]
        [InlineData("DX11")]
        public void BuffersHoldTheInterleavedDataAndItsCount(string api)
        {
            vGPUCore core = Backend.Embedded(api);
            float[] pos = { 1, 2, 3, 21, 22, 23 }, uv = { 4, 5, 6, 24, 25, 26 };
            float[] norm = Enumerable.Range(7, 9).Concat(Enumerable.Range(27, 9)).Select(n => (float)n).ToArray();

            vDataBuffer vertices = core.CreateVertexBuffer(pos, uv, norm);
            // Each vertex takes 20 floats: the position with w = 1, then the uv, normal, tangent
            // and binormal with w = 0. The last three are read nine at a time from norm, 7 to 15
            // for the first vertex.
            Assert.Equal(new float[] { 1, 2, 3, 1, 4, 5, 6, 0, 7, 8, 9, 0, 10, 11, 12, 0, 13, 14, 15, 0,
                21, 22, 23, 1, 24, 25, 26, 0, 27, 28, 29, 0, 30, 31, 32, 0, 33, 34, 35, 0 }, Contents<float>(vertices));
            // Count is 6, the length of pos, for these two vertices.
            Assert.Equal(6, vertices.Count);
            Assert.Equal(BindFlags.VertexBuffer, ((dynamic)vertices).Data.Description.BindFlags);
            Assert.Null(((dynamic)vertices).Stream);

            // 70000 is above 65535 and still comes back whole.
            vDataBuffer indices = core.CreateIndexBuffer(new[] { 5, 0, 70000 });
            Assert.Equal(new[] { 5, 0, 70000 }, Contents<int>(indices));
            Assert.Equal(3, indices.Count);
            Assert.Equal(BindFlags.IndexBuffer, ((dynamic)indices).Data.Description.BindFlags);

            indices.FreeData();
            indices.FreeData();
            Assert.Null(((dynamic)indices).Data);
        }

        [Theory]
        [InlineData("DX10")]
        [InlineData("DX11")]
        public void EffectsLoadTakeValuesAndDraw(string api)
        {
            vGPUCore core = Backend.Embedded(api);
            // Relative paths, here the effects folder, resolve under the test's base directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory("effects");
            File.WriteAllText("effects/plain.fx", "technique10 Plain { pass P0 { } }");
            Assert.Throws<FileNotFoundException>(() => core.EffectFromFile("effects-missing.fx"));

            // The name effects-plain.fx reaches the file written at effects/plain.fx, as its
            // source shows.
            vEffect fx = core.EffectFromFile("effects-plain.fx");
            dynamic effect = ((dynamic)fx).FX;
            Assert.Equal("technique10 Plain { pass P0 { } }", effect.Source);
            Matrix world = Matrix.Translation(new Vector3(1, 2, 3));
            core.EffectSetFloat(fx, "Alpha", 0.5f);
            core.EffectSetMatrix(fx, "World", world);
            core.EffectSetVector3(fx, "Light", new Vector3(0, 1, 0));
            core.EffectSetVector4(fx, "Tint", new Vector4(1, 0, 0, 1));
            Assert.Equal(0.5f, effect.GetVariableByName("Alpha").Value);
            // Row 3 holds the offset (1, 2, 3, 1), and Vector4 compares by value.
            Assert.Equal(world.get_Rows(3), ((Matrix)effect.GetVariableByName("World").Value).get_Rows(3));
            Assert.Equal(new Vector3(0, 1, 0), effect.GetVariableByName("Light").Value);
            Assert.Equal(new Vector4(1, 0, 0, 1), effect.GetVariableByName("Tint").Value);

            // Three vertices: 9 floats of positions, 9 of uvs and 27 for the normal, tangent and
            // binormal.
            vDataBuffer vertices = core.CreateVertexBuffer(new float[9], new float[9], new float[27]);
            vDataBuffer indices = core.CreateIndexBuffer(new[] { 0, 1, 2 });
            core.DrawGeo(vertices, indices, fx, 0, 0);
            dynamic pipeline = Backend.Pipeline(core), first = pipeline.InputLayout;
            // Each DrawGeo builds a new input layout and disposes the one it replaces, so the
            // first layout is disposed after this draw.
            core.DrawGeo(vertices, indices, fx, 0, 0);
            Assert.True(first.Disposed);
            Assert.False(pipeline.InputLayout.Disposed);

            Assert.Same(((dynamic)vertices).Data, pipeline.VertexBinding.Buffer);
            // 5 vectors × 4 floats × 4 bytes = 80 bytes per vertex, which matches the element
            // offsets 0 to 64 checked below.
            Assert.Equal(80, pipeline.VertexBinding.Stride);
            Assert.Same(((dynamic)indices).Data, pipeline.IndexBuffer);
            Assert.Equal(Format.R32_UInt, pipeline.IndexFormat);
            Assert.Equal(PrimitiveTopology.TriangleList, pipeline.PrimitiveTopology);
            Assert.Equal(new[] { 0, 16, 32, 48, 64 },
                ((InputElement[])pipeline.InputLayout.Elements).Select(e => e.AlignedByteOffset));
            // Pass 0 of technique 0 is applied once per draw.
            Assert.Equal(2, effect.GetTechniqueByIndex(0).GetPassByIndex(0).Applied);
            Assert.Equal(3, pipeline.DrawnIndexCount);
        }
    }
}
