// Stand-in for SlimDX.Direct3D10: the device is the pipeline of Direct3D.cs; resources keep what
// they are made from.
using System.IO;
using SlimDX.DXGI;

namespace SlimDX.Direct3D10
{
    public class Device : Pipeline<RenderTargetView, InputLayout, VertexBufferBinding, Buffer>
    {
        public DeviceCreationFlags CreationFlags { get; private set; }

        /// <summary>
        /// Makes no real device and ignores the adapter and driver type, where SlimDX creates the
        /// device on the hardware.
        /// </summary>
        public static void CreateWithSwapChain(object adapter, DriverType driverType, DeviceCreationFlags flags,
            SwapChainDescription description, out Device device, out SwapChain swapChain)
        {
            device = new Device { CreationFlags = flags };
            swapChain = new SwapChain(description);
        }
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
        private Effect(string source) : base(source) { }

        /// <summary>
        /// Reads the effect's source; a missing file throws FileNotFoundException.
        /// </summary>
        public static Effect FromFile(Device device, string fileName, string profile, ShaderFlags shaderFlags,
            EffectFlags effectFlags, object include, object pool)
        {
            // Keeps the text uncompiled, where SlimDX compiles the effect and throws on errors.
            return new Effect(File.ReadAllText(fileName));
        }
    }
}
