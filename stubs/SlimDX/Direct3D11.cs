// Stand-in for SlimDX.Direct3D11: the immediate context is the pipeline of Direct3D.cs;
// resources keep what they are made from.
using SlimDX.D3DCompiler;
using SlimDX.DXGI;

namespace SlimDX.Direct3D11
{
    public enum FeatureLevel { Level_10_0 }

    public class Device : ComObject
    {
        public DeviceCreationFlags CreationFlags { get; private set; }

        public DeviceContext ImmediateContext { get; private set; }

        /// <summary>
        /// Ignores the adapter, driver type and feature levels and makes no real device, where
        /// SlimDX creates one on the hardware.
        /// </summary>
        public static void CreateWithSwapChain(object adapter, DriverType driverType, DeviceCreationFlags flags,
            FeatureLevel[] featureLevels, SwapChainDescription description, out Device device, out SwapChain swapChain)
        {
            device = new Device { CreationFlags = flags, ImmediateContext = new DeviceContext() };
            swapChain = new SwapChain(description);
        }
    }

    public class DeviceContext : Pipeline<RenderTargetView, InputLayout, VertexBufferBinding, Buffer>
    {
    }

    public class Resource : ResourceBase
    {
    }

    public class Texture2D : Resource
    {
    }

    public class Buffer : BufferBase
    {
        public Buffer(Device device, DataStream data, BufferDescription description) : base(data, description) { }
    }

    public class RenderTargetView : RenderTargetViewBase
    {
        public RenderTargetView(Device device, Resource resource) : base(resource) { }
    }

    public class InputLayout : InputLayoutBase
    {
        public InputLayout(Device device, ShaderSignature signature, InputElement[] elements) : base(signature, elements) { }
    }

    public class VertexBufferBinding : VertexBufferBindingBase<Buffer>
    {
        public VertexBufferBinding(Buffer buffer, int stride, int offset) : base(buffer, stride, offset) { }
    }

    public class EffectTechnique : EffectTechniqueBase
    {
    }

    public class Effect : EffectBase<EffectTechnique>
    {
        /// <summary>
        /// Builds from the kept source text, where SlimDX builds the effect from compiled bytecode.
        /// </summary>
        public Effect(Device device, ShaderBytecode bytecode) : base(bytecode.Source) { }
    }
}
