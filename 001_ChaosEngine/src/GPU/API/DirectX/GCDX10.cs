/*
 * Implements vGPUCore's device operations on Direct3D 10 through SlimDX. Either CreateForm, which
 * makes its own RenderForm, or EmbedCore, which renders into an existing control, must run first.
 * Both create the device, swap chain, back-buffer render target and viewport held in the shared
 * fields that every other method uses. RunCore then drives an app through a message-pump loop,
 * while embedded hosts wrap their own drawing in EmbedBeginDraw and EmbedEndDraw. Vertex and index
 * data become vDX10DataBuffer objects, effect files become vDX10Effect objects, and DrawGeo binds
 * them with an input layout that matches the 80-byte vertex format.
 */
using System;
using System.Linq;
using ChaosEngine.GPU.Core;
using ChaosEngine.EngineCore;
using SlimDX.Direct3D10;
using SlimDX.Windows;
using SlimDX.DXGI;
using SlimDX;
using Device = SlimDX.Direct3D10.Device;
using Texture2D = SlimDX.Direct3D10.Texture2D;
using Buffer = SlimDX.Direct3D10.Buffer;
using Resource = SlimDX.Direct3D10.Resource;
using Factory = SlimDX.DXGI.Factory;

namespace ChaosEngine.GPU.API.DirectX
{
    /// <summary>
    /// Represents a vGPU over a SlimDX/DX10 interface.
    /// </summary>
    public class GCDX10 : vGPUCore
    {
        /// <summary>
        /// Set only by CreateForm and stays null after EmbedCore. RunCore pumps messages on it, so
        /// RunCore needs CreateForm to have run.
        /// </summary>
        internal RenderForm Form;
        internal SwapChain Chain;
        internal Device Dev; 
        internal Factory XFactory;
        /// <summary>
        /// Buffer 0 of the swap chain, wrapped as a texture so that RTView can be built over it.
        /// </summary>
        internal Texture2D BufBack;
        /// <summary>
        /// Every clear targets this view, and it is the output merger's bound target.
        /// </summary>
        internal RenderTargetView RTView;
        /// <summary>
        /// The input layout most recently built by DrawGeo, kept so that the next call can dispose
        /// it.
        /// </summary>
        internal InputLayout CurLay;
        
        /// <summary>
        /// Constructs a new DX10 device.
        /// </summary>
        public GCDX10()
            : base("Sam Doe", "Alpha 1", "DirectX10.1")
        {
            // Dev, Chain and RTView exist only after CreateForm or EmbedCore has run. The buffer,
            // effect and draw methods all need them.
            Form = null;
            Chain = null;
            Dev = null;
        }

        /// <summary>
        /// Creates a new device.
        /// </summary>
        public override vGPUCore SpawnInstance()
        {
            // Returns a fresh, unconfigured instance. No device or window state from this one is
            // carried over.
            return new GCDX10();
        }

        /// <summary>
        /// Attempts to initialize the GPU, and returns a valid answer.
        /// </summary>
        public override bool InitGpu()
        {
            // Does no work and reports success, because device creation happens in CreateForm or
            // EmbedCore.
            return true;
        }

        /// <summary>
        /// Builds a window titled from app, then creates the device and swap chain over the
        /// window's handle.
        /// </summary>
        public override bool CreateForm(Int32 x, Int32 y, Int32 w, Int32 h, Boolean full, String app)
        {
            this.Form = new RenderForm(app + " - Made with Vivid3D(OSCE) - ALPHA SOFTWARE -");
            this.Form.ClientSize = new System.Drawing.Size(w, h);
            // The back buffer and viewport take the form's client size, w by h. When full is
            // true, a fullscreen swap chain is requested.
            SwapChainDescription d = new SwapChainDescription()
            {
                BufferCount = 1,
                ModeDescription = new ModeDescription(Form.ClientSize.Width, Form.ClientSize.Height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                IsWindowed = !full,
                OutputHandle = this.Form.Handle,
                SampleDescription = new SampleDescription(1, 0),
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput
            };
            // A null adapter selects the default adapter with a hardware driver. The out
            // parameters fill Dev and Chain.
            Device.CreateWithSwapChain(null, DriverType.Hardware, DeviceCreationFlags.None, d, out this.Dev, out this.Chain);
            XFactory = Chain.GetParent<Factory>();
            // The factory that owns the chain is told to ignore this window's messages, so DXGI
            // makes no window or fullscreen changes on its own, such as on Alt+Enter.
            XFactory.SetWindowAssociation(this.Form.Handle, WindowAssociationFlags.IgnoreAll);
            // The back buffer is wrapped as a texture, a render-target view is built over it, and
            // that view is bound so draws land in it.
            BufBack = Resource.FromSwapChain<Texture2D>(Chain, 0);
            RTView = new RenderTargetView(this.Dev, this.BufBack);
            Dev.OutputMerger.SetTargets(RTView);
            // The viewport covers the whole client area with a depth range of 0 to 1.
            Dev.Rasterizer.SetViewports(new Viewport(0, 0, Form.ClientSize.Width, Form.ClientSize.Height, 0.0f, 1.0f));
            return true;
        }

        /// <summary>
        /// Sets up with an embedded screen.
        /// </summary>
        public override bool EmbedCore(System.Windows.Forms.Control surface, String app)
        {
            // Same setup as CreateForm, but always windowed and sized from the control's client
            // area at the time of this call. No Form is created, so drawing goes through
            // EmbedBeginDraw and EmbedEndDraw rather than RunCore.
            SwapChainDescription d = new SwapChainDescription()
            {
                BufferCount = 1,
                ModeDescription = new ModeDescription(surface.ClientSize.Width, surface.ClientSize.Height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                IsWindowed = true,
                OutputHandle = surface.Handle,
                SampleDescription = new SampleDescription(1, 0),
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput
            };
            Device.CreateWithSwapChain(null, DriverType.Hardware, DeviceCreationFlags.None, d, out this.Dev, out this.Chain);
            XFactory = Chain.GetParent<Factory>();
            XFactory.SetWindowAssociation(surface.Handle, WindowAssociationFlags.IgnoreAll);
            BufBack = Resource.FromSwapChain<Texture2D>(Chain, 0);
            RTView = new RenderTargetView(this.Dev, this.BufBack);
            Dev.OutputMerger.SetTargets(RTView);
            Dev.Rasterizer.SetViewports(new Viewport(0, 0, surface.ClientSize.Width, surface.ClientSize.Height, 0.0f, 1.0f));
            return true;
        }

        public override void EmbedBeginDraw()
        {
            // Clears the back buffer to ClearColor, converted from a System.Drawing color. Pair
            // each call with EmbedEndDraw after drawing.
            Dev.ClearRenderTargetView(RTView, new Color4(ClearColor));
        }

        public override void EmbedEndDraw()
        {
            // A sync interval of 0 presents at once, without waiting for the vertical blank.
            Chain.Present(0, PresentFlags.None);
        }


        /// <summary>
        /// Sends a VividApp or a vApp into the GPU and begins graphical processing.
        /// </summary>
        public override Int32 RunCore(dynamic app)
        {
            // app is dynamic, so InitApp, UpdateApp and DrawApp are bound at runtime; an app
            // without them throws a binder exception when the call is reached.
            app.InitApp();
            // The delegate runs each time the form's message queue is idle, and Run returns only
            // when the form closes. Only then does RunCore return 1.
            MessagePump.Run(Form, delegate
            {
                // Update runs UpdateCycles times before each drawn frame: 6 by default from
                // vGPUCore, or not at all if the value is zero or less.
                for(int i=0;i<this.UpdateCycles;++i)
                    app.UpdateApp();
                Dev.ClearRenderTargetView(RTView, new Color4(ClearColor));
                app.DrawApp();
                Chain.Present(0, PresentFlags.None);
            });
            return 1;
        }


        public override vDataBuffer CreateVertexBuffer(Single[] pos, Single[] uv, Single[] norm)
        {
            vDX10DataBuffer d = new vDX10DataBuffer();
            Int32 j = 0;
            // Each vertex takes 80 bytes, five float4 slots as DrawGeo's layout reads them: 3 pos
            // floats and w = 1, 3 uv floats, then the three normals (normal, tangent, binormal),
            // each padded with 0. Reads stay in bounds only when pos.Length is a multiple of 3, uv
            // holds at least as many floats, and norm holds three times as many. Example: 9 pos, 9
            // uv and 27 norm floats give 3 vertices, or 240 bytes.
            d.Stream = new DataStream(pos.Length / 3 * sizeof(Single) * 4 * 5, true, true);
            // i steps by 3 through pos and reads uv at the same positions, while j steps by 9
            // through norm. Both advance once per vertex.
            for (Int32 i = 0; i < pos.Length; i += 3)
            {
                d.Stream.Write(pos[i]);
                d.Stream.Write(pos[i+1]);
                d.Stream.Write(pos[i + 2]);
                // A w of 1 marks a point. The other four slots end in 0.
                d.Stream.Write(1.0f);

                d.Stream.Write(uv[i]);
                d.Stream.Write(uv[i+1]);
                d.Stream.Write(uv[i + 2]);
                d.Stream.Write(0.0f);

                d.Stream.Write(norm[j]);
                d.Stream.Write(norm[j + 1]);
                d.Stream.Write(norm[j + 2]);
                d.Stream.Write(0.0f);

                d.Stream.Write(norm[j + 3]);
                d.Stream.Write(norm[j + 4]);
                d.Stream.Write(norm[j + 5]);
                d.Stream.Write(0.0f);

                d.Stream.Write(norm[j + 6]);
                d.Stream.Write(norm[j + 7]);
                d.Stream.Write(norm[j + 8]);
                d.Stream.Write(0.0f);

                j += 9;
            }
            // Rewinds the stream so the Buffer constructor reads the initial data from the start.
            d.Stream.Position = 0;
            // Default usage with no CPU access fixes the contents at creation. The DataStream only
            // supplies the initial data and is disposed right after.
            Buffer b = new Buffer(Dev, d.Stream, new BufferDescription()
            {
                BindFlags = BindFlags.VertexBuffer,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None,
                SizeInBytes = (Int32)d.Stream.Length,
                Usage = ResourceUsage.Default
            });
            d.Stream.Dispose();
            d.Stream = null;
            d.Data = b;
            // Count is the float count of pos, three times the vertex count; 9 floats give a Count
            // of 9 for 3 vertices. DrawGeo uses only the index buffer's Count.
            d.Count = pos.Length;
            return d;
        }

        public override vDataBuffer CreateIndexBuffer(Int32[] indices)
        {
            vDX10DataBuffer d = new vDX10DataBuffer();
            // Four bytes per index, so 6 indices take 24 bytes. DrawGeo reads them as R32_UInt, so
            // values should not be negative.
            d.Stream = new DataStream(indices.Length*4, true, true);
            d.Stream.WriteRange(indices);
            d.Stream.Position = 0;
            Buffer b = new Buffer(Dev, d.Stream, new BufferDescription()
            {
                BindFlags = BindFlags.IndexBuffer,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None,
                SizeInBytes = (Int32)d.Stream.Length,
                Usage = ResourceUsage.Default
            });
            d.Stream.Dispose();
            d.Stream = null;
            d.Data = b;
            // This is the index count, which DrawGeo passes straight to DrawIndexed.
            d.Count = indices.Length;
            return d;
        }

        public override vEffect EffectFromFile(string addr)
        {
            vDX10Effect fx = new vDX10Effect();
            // addr is turned into a path by FSHelper.AddrToPath, and the effect is compiled with
            // profile fx_4_0 at optimization level 3.
            fx.FX = Effect.FromFile(Dev, FSHelper.AddrToPath(addr), "fx_4_0", ShaderFlags.OptimizationLevel3, EffectFlags.AllowSlowOperations, null, null);
            return fx;
        }

        /// <summary>
        /// Each setter looks the variable up by name on every call. The name must exist in the
        /// effect with the matching type.
        /// </summary>
        public override void EffectSetFloat(vEffect fx, string name, Single v)
        {
            ((vDX10Effect)fx).FX.GetVariableByName(name).AsScalar().Set(v);
        }

        public override void EffectSetMatrix(vEffect fx, string name, Matrix v)
        {
            ((vDX10Effect)fx).FX.GetVariableByName(name).AsMatrix().SetMatrix(v);
        }

        public override void EffectSetVector3(vEffect fx, string name, Vector3 v)
        {
            ((vDX10Effect)fx).FX.GetVariableByName(name).AsVector().Set(v);
        }

        public override void EffectSetVector4(vEffect fx, string name, Vector4 v)
        {
            ((vDX10Effect)fx).FX.GetVariableByName(name).AsVector().Set(v);
        }

        /// <summary>
        /// Renders indexed geometry using the given effect technique and pass.
        /// </summary>
        public override void DrawGeo(vDataBuffer vertices, vDataBuffer indices, vEffect fx, Int32 tech, Int32 pass)
        {
            // tech and pass are zero-based indices into the effect's techniques and into that
            // technique's passes.
            EffectTechnique technique = ((vDX10Effect)fx).FX.GetTechniqueByIndex(tech);
            EffectPass effectPass = technique.GetPassByIndex(pass);
            // Each element is 4 floats at 16-byte steps (offsets 0, 16, 32, 48, 64), giving the
            // 80-byte stride bound below. A new layout is built on every call and kept in CurLay;
            // the one it replaces is disposed.
            InputLayout l = new InputLayout(Dev, effectPass.Description.Signature, new[]
            {
                new InputElement("POSITION", 0, Format.R32G32B32A32_Float,  0, 0),
                new InputElement("TEXCOORD0", 0, Format.R32G32B32A32_Float,  sizeof(Single)*4, 0),
                new InputElement("NORMAL", 0, Format.R32G32B32A32_Float,  sizeof(Single)*8, 0),
                new InputElement("TANGENT", 0, Format.R32G32B32A32_Float,  sizeof(Single)*12, 0),
                new InputElement("BINORMAL", 0, Format.R32G32B32A32_Float,  sizeof(Single)*16, 0)
            });
            // The previous layout is released before the new one replaces it, so layouts do not
            // pile up across calls.
            if (CurLay != null)
                CurLay.Dispose();
            CurLay = l;
            Dev.InputAssembler.SetInputLayout(CurLay);
            Dev.InputAssembler.SetPrimitiveTopology(PrimitiveTopology.TriangleList);
            // Slot 0, an 80-byte stride matching CreateVertexBuffer, and offset 0.
            Dev.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(((vDX10DataBuffer)vertices).Data,
                sizeof(Single) * 4 * 5, 0));
            // 32-bit unsigned indices, matching what CreateIndexBuffer writes.
            Dev.InputAssembler.SetIndexBuffer(((vDX10DataBuffer)indices).Data, Format.R32_UInt, 0);
            // Applied after the input assembler is set, so the pass's shaders and states are bound
            // before the draw.
            effectPass.Apply();
            // Draws indices.Count indices from the start with base vertex 0 as a triangle list.
            // For example, 6 indices give 2 triangles.
            Dev.DrawIndexed(indices.Count, 0, 0);
        }
    }
}
