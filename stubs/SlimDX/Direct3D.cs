// Stand-in for the parts that SlimDX's Direct3D 10 and 11 namespaces share (a renderer, not
// rebuilt): the pipeline, the effect framework and their descriptions. Nothing is drawn; each
// object keeps what the engine hands it, so that a run can be read back.
using System.Collections.Generic;
using SlimDX.DXGI;

namespace SlimDX
{
    public enum DriverType { Hardware }
    public enum DeviceCreationFlags { None, Debug }
    public enum BindFlags { VertexBuffer, IndexBuffer }
    public enum CpuAccessFlags { None }
    public enum ResourceOptionFlags { None }
    public enum ResourceUsage { Default }
    public enum PrimitiveTopology { Undefined, TriangleList }
    public enum ShaderFlags { None, OptimizationLevel3 }
    public enum EffectFlags { None, AllowSlowOperations }

    public class ComObject
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinZ, MaxZ;

        public Viewport(int x, int y, int width, int height, float minZ, float maxZ)
        {
            X = x; Y = y; Width = width; Height = height; MinZ = minZ; MaxZ = maxZ;
        }
    }

    public struct BufferDescription
    {
        public BindFlags BindFlags { get; set; }
        public CpuAccessFlags CpuAccessFlags { get; set; }
        public ResourceOptionFlags OptionFlags { get; set; }
        public int SizeInBytes { get; set; }
        public ResourceUsage Usage { get; set; }
    }

    public struct InputElement
    {
        public string SemanticName;
        public int SemanticIndex, AlignedByteOffset, Slot;
        public Format Format;

        public InputElement(string name, int index, Format format, int offset, int slot)
        {
            SemanticName = name; SemanticIndex = index; Format = format; AlignedByteOffset = offset; Slot = slot;
        }
    }

    /// <summary>
    /// The shared part of each version's Resource.
    /// </summary>
    public class ResourceBase : ComObject
    {
        public static T FromSwapChain<T>(SwapChain swapChain, int index) where T : new()
        {
            return new T();
        }
    }

    /// <summary>
    /// The shared part of each version's Buffer: it copies SizeInBytes bytes from the stream's
    /// position.
    /// </summary>
    public class BufferBase : ComObject
    {
        protected BufferBase(DataStream data, BufferDescription description)
        {
            Description = description;
            Bytes = data.ReadBytes(description.SizeInBytes);
        }

        public BufferDescription Description { get; private set; }
        public byte[] Bytes { get; private set; }
    }

    public class RenderTargetViewBase : ComObject
    {
        protected RenderTargetViewBase(ResourceBase resource) { Resource = resource; }

        public ResourceBase Resource { get; private set; }
    }

    public class InputLayoutBase : ComObject
    {
        protected InputLayoutBase(ShaderSignature signature, InputElement[] elements)
        {
            Signature = signature;
            Elements = elements;
        }

        public ShaderSignature Signature { get; private set; }
        public InputElement[] Elements { get; private set; }
    }

    public class VertexBufferBindingBase<TBuffer>
    {
        protected VertexBufferBindingBase(TBuffer buffer, int stride, int offset)
        {
            Buffer = buffer;
            Stride = stride;
            Offset = offset;
        }

        public TBuffer Buffer { get; private set; }
        public int Stride { get; private set; }
        public int Offset { get; private set; }
    }

    /// <summary>
    /// What a Direct3D 10 device or a Direct3D 11 device context is handed; its output merger,
    /// rasterizer and input assembler stages are the pipeline itself.
    /// </summary>
    public class Pipeline<TView, TLayout, TBinding, TBuffer> : ComObject
    {
        public Pipeline<TView, TLayout, TBinding, TBuffer> OutputMerger { get { return this; } }
        public Pipeline<TView, TLayout, TBinding, TBuffer> Rasterizer { get { return this; } }
        public Pipeline<TView, TLayout, TBinding, TBuffer> InputAssembler { get { return this; } }

        public TView[] Targets { get; private set; }
        public Viewport[] Viewports { get; private set; }
        public TLayout InputLayout { get; set; }
        public PrimitiveTopology PrimitiveTopology { get; set; }
        public TBinding VertexBinding { get; private set; }
        public TBuffer IndexBuffer { get; private set; }
        public Format IndexFormat { get; private set; }
        public Color4 ClearColor { get; private set; }
        public int Clears { get; private set; }
        public int DrawnIndexCount { get; private set; }

        public void SetTargets(params TView[] views) { Targets = views; }
        public void SetViewports(params Viewport[] viewports) { Viewports = viewports; }
        public void SetInputLayout(TLayout layout) { InputLayout = layout; }
        public void SetPrimitiveTopology(PrimitiveTopology topology) { PrimitiveTopology = topology; }
        public void SetVertexBuffers(int slot, TBinding binding) { VertexBinding = binding; }

        public void SetIndexBuffer(TBuffer buffer, Format format, int offset)
        {
            IndexBuffer = buffer;
            IndexFormat = format;
        }

        public void ClearRenderTargetView(TView view, Color4 color)
        {
            ClearColor = color;
            Clears++;
        }

        public void DrawIndexed(int indexCount, int startIndex, int baseVertex)
        {
            DrawnIndexCount = indexCount;
        }
    }

    public class ShaderSignature
    {
    }

    public struct EffectPassDescription
    {
        public ShaderSignature Signature;
    }

    public class EffectPass
    {
        public EffectPassDescription Description = new EffectPassDescription { Signature = new ShaderSignature() };
        public int Applied { get; private set; }

        public void Apply() { Applied++; }
        public void Apply(Direct3D11.DeviceContext context) { Applied++; }
    }

    /// <summary>
    /// The part of an effect technique that both versions share.
    /// </summary>
    public class EffectTechniqueBase
    {
        private readonly Dictionary<int, EffectPass> passes = new Dictionary<int, EffectPass>();

        public EffectPass GetPassByIndex(int index) { return Keyed.Part(passes, index); }
    }

    /// <summary>
    /// One named variable; each As* view and setter works on the variable itself.
    /// </summary>
    public class EffectVariable
    {
        public object Value { get; private set; }

        public EffectVariable AsScalar() { return this; }
        public EffectVariable AsMatrix() { return this; }
        public EffectVariable AsVector() { return this; }
        public void Set(float value) { Value = value; }
        public void Set(Vector3 value) { Value = value; }
        public void Set(Vector4 value) { Value = value; }
        public void SetMatrix(Matrix value) { Value = value; }
    }

    /// <summary>
    /// An effect keeps the source it was made from; its techniques, passes and variables are made
    /// when first asked for, and the same one is handed out after that.
    /// </summary>
    public abstract class EffectBase<TTechnique> : ComObject where TTechnique : new()
    {
        private readonly Dictionary<int, TTechnique> techniques = new Dictionary<int, TTechnique>();
        private readonly Dictionary<string, EffectVariable> variables = new Dictionary<string, EffectVariable>();

        protected EffectBase(string source) { Source = source; }

        public string Source { get; private set; }

        public TTechnique GetTechniqueByIndex(int index) { return Keyed.Part(techniques, index); }
        public EffectVariable GetVariableByName(string name) { return Keyed.Part(variables, name); }
    }

    internal static class Keyed
    {
        /// <summary>
        /// The part under key, made on the first call.
        /// </summary>
        internal static T Part<TKey, T>(Dictionary<TKey, T> parts, TKey key) where T : new()
        {
            T part;
            if (!parts.TryGetValue(key, out part))
                parts[key] = part = new T();
            return part;
        }
    }
}
