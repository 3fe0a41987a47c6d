/*
 * Tests tool-mode start-up and embedded GPU cores. A test writes a user class as C# source into
 * the app's class folder, and VividApp loads it at start-up. The test checks that the system logic
 * is ready before the user class initialises and that both end up as logics on nodes under the
 * visual root. The embedding tests use Backend to read the device flags, swap chain and pipeline
 * state, and check that each begin/end draw pair clears once and presents once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ChaosEngine.EngineCore;
using ChaosEngine.GPU.API.DirectX;
using ChaosEngine.GPU.Core;
using SlimDX;
using Xunit;

namespace ChaosEngine.Tests
{
    public class ToolModeTests
    {
        /// <summary>
        /// Sets SystemWasReady only if the system logic already points at this app when
        /// InitApplication runs, and counts logic passes.
        /// </summary>
        const string UserApp = @"
using ChaosEngine.EngineCore;

public class UserApp : NodeLogic
{
    public bool SystemWasReady;
    public int Logic;

    public UserApp() : base(""UserApp"") { }

    public void InitApplication(VividApp app) { SystemWasReady = VividApp.Vivid.Class.App == app; }
    public override void OnLogic() { Logic++; }
}";

        /// <summary>
        /// Works in the test's output folder, where the build puts the engine's drives/.
        /// </summary>
        static void InOutputFolder(string fApp, string userScript)
        {
            // The folder address resolves against the current directory, so it must be the test
            // output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string folder = FSHelper.AddrToPath("drives-:app-A=" + fApp + "->>classes->UserApp-");
            // Deleted and recreated so each run starts from an empty class folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            // A null script leaves the folder empty, which is the missing-script case.
            if (userScript != null)
                File.WriteAllText(Path.Combine(folder, "_class.cs"), userScript);
        }

        [Fact]
        public void ToolModeLoadsTheSystemThenTheUserApp()
        {
            Backend.ResetRegistries();
            InOutputFolder("ToolTest", UserApp);

            VividApp app = new VividApp("ToolTest", new GCDX11(), true);

            GraphNode root = VividApp.World.Visual.Root;
            // The key order shows the system node is added before AppCore.
            Assert.Equal(new[] { "VividSystemLogic", "AppCore" }, root.Nodes.Keys);
            NodeLogic system = root.Nodes["VividSystemLogic"].GetLogic("VividSystem");
            Assert.Same(VividApp.Vivid.Class, system);
            Assert.Same(app, VividApp.Vivid.Class.App);
            Assert.Same(root.Nodes["VividSystemLogic"], system.Owner);

            dynamic user = VividApp.CurApp.UserApp.Class;
            Assert.Same(root.Nodes["AppCore"].GetLogic("UserApp"), user);
            // True only if the system's App was assigned before the user's InitApplication ran.
            Assert.True(user.SystemWasReady);
            // A single logic pass from the root reaches the user logic exactly once.
            root.OnLogic();
            Assert.Equal(1, user.Logic);
        }

        [Fact]
        public void AMissingUserScriptThrows()
        {
            Backend.ResetRegistries();
            InOutputFolder("NoScript", null);

            // Start-up throws when the class folder holds no _class.cs. Using GCDX10 here covers
            // the other core.
            Assert.Throws<FileNotFoundException>(() => new VividApp("NoScript", new GCDX10(), true));
        }

        [Theory]
        [InlineData("DX10")]
        [InlineData("DX11")]
        public void AnEmbeddedCoreClearsAndPresentsEachFrame(string api)
        {
            Form host = new Form();
            Panel panel = new Panel { Size = new Size(320, 200) };
            host.Controls.Add(panel);
            // Both cores are used through vGPUCore, so the same checks apply to DX10 and DX11.
            vGPUCore core = api == "DX10" ? (vGPUCore)new GCDX10() : new GCDX11();
            core.ClearColor = Color.CornflowerBlue;

            Assert.True(core.EmbedCore(panel, "Host"));
            Assert.Equal(DeviceCreationFlags.None, Backend.CreationFlags(core));
            var mode = Backend.Chain(core).Description.ModeDescription;
            // The swap chain's buffer size follows the panel's client area, and its output handle
            // is the panel.
            Assert.Equal(panel.ClientSize, new Size(mode.Width, mode.Height));
            Assert.Equal(panel.Handle, Backend.Chain(core).Description.OutputHandle);
            dynamic pipeline = Backend.Pipeline(core);
            Assert.Equal(panel.ClientSize.Width, pipeline.Viewports[0].Width);
            Assert.NotNull(pipeline.Targets[0]);

            // Each begin/end pair adds one clear and one present, so after frame n both counters
            // equal n.
            for (int frame = 1; frame <= 2; frame++)
            {
                core.EmbedBeginDraw();
                core.EmbedEndDraw();
                Assert.Equal(frame, pipeline.Clears);
                Assert.Equal(frame, Backend.Chain(core).Presented);
            }
            // The color the pipeline clears with is ClearColor converted to a Color4.
            Assert.Equal(new Color4(Color.CornflowerBlue), pipeline.ClearColor);
        }
    }
}
