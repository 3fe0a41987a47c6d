/*
 * Runs a Direct3D 11 backend on SlimDX. Either EmbedCore, on an existing control, or CreateForm,
 * on a new RenderForm, creates the device, swap chain and render target that every later call
 * shares through Dev, Chain and RTView. RunCore drives its loop on Form, so it needs CreateForm.
 * An embedded host brackets its drawing with EmbedBeginDraw and EmbedEndDraw instead. Vertex and
 * index data are copied through a temporary DataStream into default-usage GPU buffers, and DrawGeo
 * binds those buffers to an effect pass and draws them as indexed triangles.
 */
using System;
using ChaosEngine.GPU.Core;
using ChaosEngine.EngineCore;
using SlimDX;
using System.Windows.Forms;
using SlimDX.Windows;
using SlimDX.DXGI;
using SlimDX.Direct3D11;
using SlimDX.D3DCompiler;
using Window = System.Windows.Forms.Form;
using Device = SlimDX.Direct3D11.Device;
using Factory = SlimDX.DXGI.Factory;
using Resource = SlimDX.Direct3D11.Resource;
namespace ChaosEngine.GPU.API.DirectX
{
    public class GCDX11 : vGPUCore
    {
        #region Vars
        /// <summary>
        /// Set only by CreateForm; RunCore pumps messages for this form.
        /// </summary>
        internal RenderForm Form;
        /// <summary>
        /// Dev, Chain, XFactory, BufBack and RTView are filled by EmbedCore or CreateForm and stay
        /// null until one of them runs.
        /// </summary>
        internal SwapChain Chain;
        internal Device Dev;
        internal Factory XFactory;
        internal Texture2D BufBack;
        internal RenderTargetView RTView;
        
        #endregion
        /// <summary>
        /// The constructor only passes descriptive strings to the base class; no GPU work happens
        /// until EmbedCore or CreateForm.
        /// </summary>
        public GCDX11() : base("Sam Rivers", "Pre-Alpha","DX11")
        {
            
        }


        #region InitGpu
        /// <summary>
        /// Does no work and reports success; the device is created later by EmbedCore or
        /// CreateForm.
        /// </summary>
        public override bool InitGpu()
        {
            return true;
        }
        #endregion

        #region SpawnInstance
        /// <summary>
        /// Returns a new, uninitialised backend that does not share this one's device or swap
        /// chain.
        /// </summary>
        public override vGPUCore SpawnInstance()
        {
            return new GCDX11();
        }
        #endregion

        #region EmbedCore
        /// <summary>
        /// The swap chain is sized once, from the control's client size at the time of this call,
        /// and always runs windowed. The method always returns true when no exception is thrown.
        /// </summary>
        public override bool EmbedCore(Control surface, string app)
        {
            var d = new SwapChainDescription()
            {
                BufferCount = 1,
                ModeDescription = new ModeDescription(surface.ClientSize.Width, surface.ClientSize.Height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                IsWindowed = true,
                OutputHandle = surface.Handle,
                SampleDescription = new SampleDescription(1, 0),
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput
            };
            //create device and swapchain
            Device.CreateWithSwapChain(null, DriverType.Hardware, DeviceCreationFlags.None, new [] { FeatureLevel.Level_10_0 }, d, out Dev, out Chain);
            // The DXGI factory that owns the chain is fetched so window association can be set.
            // IgnoreAll keeps DXGI from acting on the window's messages, such as Alt+Enter.
            XFactory = Chain.GetParent<Factory>();
            XFactory.SetWindowAssociation(surface.Handle, WindowAssociationFlags.IgnoreAll);
            // Index 0 is the only back buffer, because BufferCount is 1.
            BufBack = Resource.FromSwapChain<Texture2D>(Chain, 0);
            RTView = new RenderTargetView(Dev, BufBack);
            // Only a colour target is bound here; no depth-stencil view is set.
            Dev.ImmediateContext.OutputMerger.SetTargets(RTView);
            // The viewport covers the whole client area, with depth from 0 to 1.
            Dev.ImmediateContext.Rasterizer.SetViewports(new Viewport(0, 0, surface.ClientSize.Width, surface.ClientSize.Height, 0.0f, 1.0f));
            return true;
        }
        #endregion

        #region CreateForm
        /// <summary>
        /// x and y are not used; the form's client size, w by h, decides the back buffer size.
        /// </summary>
        public override bool CreateForm(int x, int y, int w, int h, bool full, string app)
        {
            // The client size is set before the description is built, so w = 800 and h = 600 give
            // an 800 by 600 back buffer.
            Form = new RenderForm(app + " - Made with Vivid3D(OSCE) - ALPHA SOFTWARE -");
            Form.ClientSize = new System.Drawing.Size(w, h);
            // full switches the chain to fullscreen through IsWindowed = !full. The mode asks for
            // a 60/1 refresh rate in R8G8B8A8_UNorm.
            var d = new SwapChainDescription()
            {
                BufferCount = 1,
                ModeDescription = new ModeDescription(Form.ClientSize.Width, Form.ClientSize.Height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                IsWindowed = !full,
                OutputHandle = Form.Handle,
                SampleDescription = new SampleDescription(1, 0),
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput
            };
            //create device and swapchain
            Device.CreateWithSwapChain(null, DriverType.Hardware, DeviceCreationFlags.None, new [] { FeatureLevel.Level_10_0 }, d, out Dev, out Chain);
            XFactory = Chain.GetParent<Factory>();
            XFactory.SetWindowAssociation(Form.Handle, WindowAssociationFlags.IgnoreAll);
            BufBack = Resource.FromSwapChain<Texture2D>(Chain, 0);
            RTView = new RenderTargetView(Dev, BufBack);
            Dev.ImmediateContext.OutputMerger.SetTargets(RTView);
            Dev.ImmediateContext.Rasterizer.SetViewports(new Viewport(0, 0, Form.ClientSize.Width, Form.ClientSize.Height, 0.0f, 1.0f));
            return true;
        }
        #endregion

        #region EmbedBeginDraw
        public override void EmbedBeginDraw()
        {
            // Clears to the base class's ClearColor. Pair this with EmbedEndDraw around the host's
            // own drawing.
            Dev.ImmediateContext.ClearRenderTargetView(RTView, new Color4(ClearColor));
        }


        #endregion

        #region EmbedEndDraw
        public override void EmbedEndDraw()
        {
            // A sync interval of 0 presents at once, without waiting for vertical blank.
            Chain.Present(0, PresentFlags.None);
        }
        #endregion

        /// <summary>
        /// Calls InitApp once. On each pump iteration it runs UpdateApp UpdateCycles times, so 3
        /// gives three updates per frame and 0 or less gives none, then clears, calls DrawApp and
        /// presents. MessagePump.Run returns when the form closes, and 1 is then returned.
        /// </summary>
        public override int RunCore(dynamic app)
        {
            
            app.InitApp();
            MessagePump.Run(Form, () =>
            {
                for (int i = 0; i < UpdateCycles; i++)
                {
                    app.UpdateApp();
                }
                Dev.ImmediateContext.ClearRenderTargetView(RTView, new Color4(ClearColor));
                app.DrawApp();
                Chain.Present(0, PresentFlags.None);
            });

            return 1;
        }

        /// <summary>
        /// Writes one 80-byte vertex per three pos entries, five float4 slots as DrawGeo's layout
        /// reads them: pos with w = 1, uv, then normal, tangent and binormal, each padded with 0.
        /// pos and uv share index i, so uv must be at least as long as pos; norm needs three floats
        /// per pos entry.
        /// </summary>
        public override vDataBuffer CreateVertexBuffer(float[] pos, float[] uv, float[] norm)
        {
            // m walks norm nine floats per vertex while i walks pos three floats per vertex.
            vDX11DataBuffer o = new vDX11DataBuffer();
            int m = 0;
            // For 3 pos, 3 uv and 9 norm the stream is 80 bytes.
            o.Stream = new DataStream(pos.Length / 3 * sizeof(float) * 4 * 5, true, true);

            // If pos.Length is not a multiple of 3, the stream is sized for the whole triples only
            // and the last pass indexes past the end of pos, which throws.
            for (int i = 0; i < pos.Length; i += 3)
            {

                o.Stream.Write(pos[i + 0]);
                o.Stream.Write(pos[i + 1]);
                o.Stream.Write(pos[i + 2]);
                o.Stream.Write(1.0f);
                o.Stream.Write(uv[i + 0]);
                o.Stream.Write(uv[i + 1]);
                o.Stream.Write(uv[i + 2]);
                o.Stream.Write(0.0f);
                o.Stream.Write(norm[ m + 0]);
                o.Stream.Write(norm[ m + 1]);
                o.Stream.Write(norm[ m + 2]);
                o.Stream.Write(0.0f);
                o.Stream.Write(norm[ m + 3]);
                o.Stream.Write(norm[ m + 4]);
                o.Stream.Write(norm[ m + 5]);
                o.Stream.Write(0.0f);
                o.Stream.Write(norm[ m + 6]);
                o.Stream.Write(norm[ m + 7]);
                o.Stream.Write(norm[ m + 8]);
                o.Stream.Write(0.0f);
                m += 9;
            }
            // The stream is rewound so the Buffer constructor reads the vertices from the first
            // byte.
            o.Stream.Position = 0;
            var buffer = new SlimDX.Direct3D11.Buffer(Dev, o.Stream, new BufferDescription()
            {
                BindFlags = BindFlags.VertexBuffer,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None,
                SizeInBytes = (int)o.Stream.Length,
                Usage = ResourceUsage.Default
            });
            // Once the data is in the GPU buffer, the stream is no longer needed. Setting it to
            // null keeps FreeData from disposing it a second time.
            o.Stream.Dispose();
            o.Stream = null;
            o.Data = buffer;
            // Count holds the number of pos floats, not the number of vertices: two vertices give
            // 6.
            o.Count = pos.Length;
            return o;
        }
        public override vDataBuffer CreateIndexBuffer(int[] indices)
        {
            vDX11DataBuffer o = new vDX11DataBuffer();
            // Each int takes 4 bytes, matching the R32_UInt format DrawGeo uses for indices; 6
            // indices give a 24-byte stream.
            o.Stream = new SlimDX.DataStream(indices.Length * 4, true, true);
            o.Stream.WriteRange(indices);
            o.Stream.Position = 0;
            var buffer = new SlimDX.Direct3D11.Buffer(Dev, o.Stream, new BufferDescription()
            {
                BindFlags = BindFlags.IndexBuffer,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None,
                SizeInBytes = (int)o.Stream.Length,
                Usage = ResourceUsage.Default
            });
            o.Stream.Dispose();
            o.Stream = null;
            o.Data = buffer;
            // DrawGeo passes this count straight to DrawIndexed.
            o.Count = indices.Length;
            return o;
        }

        /// <summary>
        /// Compiles the effect file at the address with the fx_5_0 profile.
        /// </summary>
        public override vEffect EffectFromFile(string addr)
        {
            vDX11Effect fx = new vDX11Effect();
            // The address is turned into a file path by FSHelper.AddrToPath before compiling.
            fx.FX = new Effect(Dev, ShaderBytecode.CompileFromFile(FSHelper.AddrToPath(addr), "fx_5_0", ShaderFlags.OptimizationLevel3, EffectFlags.None));
            return fx;
        }

        #region vEffect Sets
        /// <summary>
        /// fx must be a vDX11Effect, or the cast throws an InvalidCastException. The same holds for
        /// the other setters.
        /// </summary>
        public override void EffectSetFloat(vEffect fx, string name, float v)
        {
            ((vDX11Effect)fx).FX.GetVariableByName(name).AsScalar().Set(v);
        }
        public override void EffectSetMatrix(vEffect fx, string name, Matrix v)
        {
            ((vDX11Effect)fx).FX.GetVariableByName(name).AsMatrix().SetMatrix(v);
        }
        public override void EffectSetVector3(vEffect fx, string name, Vector3 v)
        {
            ((vDX11Effect)fx).FX.GetVariableByName(name).AsVector().Set(v);
        }
        public override void EffectSetVector4(vEffect fx, string name, Vector4 v)
        {
            ((vDX11Effect)fx).FX.GetVariableByName(name).AsVector().Set(v);
        }
        #endregion

        /// <summary>
        /// Binds as GCDX10.DrawGeo does, through the immediate context; the input layout is kept
        /// on the vertex buffer, and the one it replaces there is disposed.
        /// </summary>
        public override void DrawGeo(vDataBuffer vertices, vDataBuffer indices, vEffect fx, int tech, int pass)
        {
            // tech and pass are indices into the effect's techniques and that technique's passes.
            EffectPass effectPass = ((vDX11Effect)fx).FX.GetTechniqueByIndex(tech).GetPassByIndex(pass);
            vDX11DataBuffer vb = (vDX11DataBuffer)vertices;
            // The layout is rebuilt on every draw because it is checked against the chosen pass's
            // input signature.
            if (vb.Layout != null)
                vb.Layout.Dispose();
            // The offsets are 0, 16, 32, 48 and 64 bytes, matching the five float4 slots
            // CreateVertexBuffer writes in that order.
            vb.Layout = new InputLayout(Dev, effectPass.Description.Signature, new[]
            {
                new InputElement("POSITION", 0, Format.R32G32B32A32_Float, 0, 0),
                new InputElement("TEXCOORD0", 0, Format.R32G32B32A32_Float, sizeof(float) * 4, 0),
                new InputElement("NORMAL", 0, Format.R32G32B32A32_Float, sizeof(float) * 8, 0),
                new InputElement("TANGENT", 0, Format.R32G32B32A32_Float, sizeof(float) * 12, 0),
                new InputElement("BINORMAL", 0, Format.R32G32B32A32_Float, sizeof(float) * 16, 0)
            });
            DeviceContext context = Dev.ImmediateContext;
            context.InputAssembler.InputLayout = vb.Layout;
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            // A stride of 80 bytes per vertex, with no offset, uses slot 0.
            context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(vb.Data, sizeof(float) * 4 * 5, 0));
            context.InputAssembler.SetIndexBuffer(((vDX11DataBuffer)indices).Data, Format.R32_UInt, 0);
            effectPass.Apply(context);
            // Draws every index from the start, with base vertex 0.
            context.DrawIndexed(indices.Count, 0, 0);
        }
    }
}
