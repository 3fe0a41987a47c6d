using System.Windows.Forms;
using ChaosEngine.EngineCore;
using ChaosEngine.GPU.API.DirectX;
using ChaosEngine.GPU.Core;
using SlimDX;
using SlimDX.DXGI;
using SlimDX.Windows;
using Xunit;

// The engine keeps its registries in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChaosEngine.Tests
{
    /// <summary>
    /// Reads back what a backend handed the SlimDX stand-in.
    /// </summary>
    static class Backend
    {
        public static void ResetRegistries()
        {
            VividApp.GPU.Map.Clear();
            vApp.GPU.Map.Clear();
            NodeGraph.Current.Map.Clear();
            vGraph.Current.Map.Clear();
        }

        /// <summary>
        /// A new core of that backend, embedded in a control.
        /// </summary>
        public static vGPUCore Embedded(string api)
        {
            vGPUCore core = api == "DX10" ? (vGPUCore)new GCDX10() : new GCDX11();
            core.EmbedCore(new Panel(), "Test");
            return core;
        }

        /// <summary>
        /// The DX10 device or the DX11 immediate context.
        /// </summary>
        public static dynamic Pipeline(vGPUCore core)
        {
            return core is GCDX10 dx10 ? (dynamic)dx10.Dev : ((GCDX11)core).Dev.ImmediateContext;
        }

        /// <summary>
        /// No Debug flag: the debug layer is not on a user's machine.
        /// </summary>
        public static DeviceCreationFlags CreationFlags(vGPUCore core)
        {
            return core is GCDX10 dx10 ? dx10.Dev.CreationFlags : ((GCDX11)core).Dev.CreationFlags;
        }

        public static SwapChain Chain(vGPUCore core)
        {
            return core is GCDX10 dx10 ? dx10.Chain : ((GCDX11)core).Chain;
        }

        public static RenderForm Form(vGPUCore core)
        {
            return core is GCDX10 dx10 ? dx10.Form : ((GCDX11)core).Form;
        }
    }
}
