using System.Collections.Generic;
using ChaosEngine.EngineCore;
using ChaosEngine.GPU.API.DirectX;
using ChaosEngine.GPU.Core;
using SlimDX;
using Xunit;

namespace ChaosEngine.Tests
{
    /// <summary>
    /// Logs each hook; at each draw, how many clears and presents came before it. Closes the
    /// window at the second draw.
    /// </summary>
    class FrameLog
    {
        public string Log = "";
        public string Title;

        public void Draw(vGPUCore core)
        {
            // This is string concatenation, not a sum: one clear and no present give "[10]".
            Log += "[" + Backend.Pipeline(core).Clears + Backend.Chain(core).Presented + "]D";
            Title = Backend.Form(core).Text;
            // Two D's split the log into three parts, so the form closes at the second draw.
            if (Log.Split('D').Length == 3)
                Backend.Form(core).Close();
        }
    }

    public class TestVividApp : VividApp
    {
        internal readonly FrameLog Frames = new FrameLog();

        public TestVividApp(string api) : base(800, 600, false, "Example1", api) { }

        public override void InitApp() { Frames.Log += "I"; }
        public override void UpdateApp() { Frames.Log += "U"; }
        public override void DrawApp() { Frames.Draw(GPU.Core); }
    }

    public class TestVApp : vApp
    {
        internal readonly FrameLog Frames = new FrameLog();

        public TestVApp(string api) : base(800, 600, false, "Example1", api) { }

        public override void InitApp() { Frames.Log += "I"; }
        public override void UpdateApp() { Frames.Log += "U"; }
        public override void DrawApp() { Frames.Draw(GPU.Core); }
    }

    public class AppTests
    {
        /// <summary>
        /// InitApp runs once, then six updates come before each draw; the second draw sees two
        /// clears and one present.
        /// </summary>
        const string TwoFrames = "IUUUUUU[10]DUUUUUU[21]D";
        const string Title = "Example1 - Made with Vivid3D(OSCE) - ALPHA SOFTWARE -";

        /// <summary>
        /// The app asks for an 800 by 600 frame: the form, its swap chain and viewport take that
        /// size, and the device is made without the debug layer.
        /// </summary>
        static void AssertFrameOf800By600(vGPUCore core)
        {
            var mode = Backend.Chain(core).Description.ModeDescription;
            Assert.Equal((800, 600), (mode.Width, mode.Height));
            Assert.Equal(600, Backend.Pipeline(core).Viewports[0].Height);
            Assert.Equal(DeviceCreationFlags.None, Backend.CreationFlags(core));
        }

        [Fact]
        public void VividAppRunsItsFrameLoopOnDX11()
        {
            Backend.ResetRegistries();
            TestVividApp app = new TestVividApp("DX11");

            Assert.Equal(1, app.Run(60));
            Assert.Equal(TwoFrames, app.Frames.Log);
            Assert.Equal(Title, app.Frames.Title);
            // There are two presents though the second draw saw only one, so the frame that closes
            // the form is still presented.
            Assert.Equal(2, Backend.Chain(VividApp.GPU.Core).Presented);
            AssertFrameOf800By600(VividApp.GPU.Core);
        }

        [Fact]
        public void VAppRunsItsFrameLoopOnDX10()
        {
            Backend.ResetRegistries();
            TestVApp app = new TestVApp("DX10");

            Assert.Equal(1, app.Run(60));
            Assert.Equal(TwoFrames, app.Frames.Log);
            Assert.Equal(Title, app.Frames.Title);
            Assert.IsType<GCDX10>(vApp.GPU.Core);
            AssertFrameOf800By600(vApp.GPU.Core);
        }

        [Theory]
        [InlineData("DX10", typeof(GCDX10))]
        [InlineData("DX11", typeof(GCDX11))]
        public void ApiIdPicksAFreshBackend(string api, System.Type backend)
        {
            Backend.ResetRegistries();
            new TestVividApp(api);
            Assert.IsType(backend, VividApp.GPU.Core);
            // The core in use has the registered backend's type but is not the instance the map
            // holds.
            Assert.NotSame(VividApp.GPU.Map[api], VividApp.GPU.Core);

            new TestVApp(api);
            Assert.IsType(backend, vApp.GPU.Core);
            Assert.NotSame(vApp.GPU.Map[api], vApp.GPU.Core);

            Backend.ResetRegistries();
            // An id the map lacks, such as DX9, throws KeyNotFoundException from either
            // constructor.
            Assert.Throws<KeyNotFoundException>(() => new TestVividApp("DX9"));
            Assert.Throws<KeyNotFoundException>(() => new TestVApp("DX9"));
        }
    }
}
