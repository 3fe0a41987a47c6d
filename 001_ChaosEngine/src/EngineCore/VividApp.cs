/*
 * Keeps engine-wide state in nested static classes: frame settings, registered GPU backends, the
 * current application, UI handles, the script system and the visual transform graph. The
 * size-based constructor fills Info, registers the DX10 and DX11 prototypes and spawns GPU.Core
 * from the one named by api. The path-based constructor takes a ready core. It resolves the app's
 * addresses through FSHelper and builds a fresh visual graph. It then loads the VividSystem and
 * user application script classes and attaches each as logic under the graph root. Run then
 * initialises the core, opens the form and passes this app to RunCore.
 */
using SlimDX;
using SlimDX.D3DCompiler;
using SlimDX.DXGI;
using SlimDX.Direct3D10;
using System;
using System.Collections.Generic;

// C# Script Include
using CSScriptLibrary;

using ChaosEngine.GPU.Core;

using ChaosEngine.EngineCore.Graph;
using ChaosEngine.EngineCore.JS;

using ChaosEngine.GPU.API.DirectX;
using System.Windows.Forms;

namespace ChaosEngine.EngineCore
{
    public class VividApp
    {
        // ///////////////////////////////////////////////////////////////////////////////////////////////
        // Static Data For System Management
        public static class Info
        {
            // Application Frame ConfigSystemConfiguration
            public static int FrameWidth = 0;
            public static int FrameHeight = 0;
            /// <summary>
            /// Stores the inverse of the constructor's full-screen flag, and Run inverts it back
            /// when creating the form.
            /// </summary>
            public static bool FrameWindowed = false;
            public static string App = "";
        }

        public static class GPU
        {
            public static vGPUCore Core;

            /// <summary>
            /// Keyed by API id; CreateGPUPrototypes adds the entries "DX10" and "DX11".
            /// </summary>
            public static Dictionary<string, vGPUCore> Map =
                new Dictionary<string, vGPUCore>();
        }

        public static class CurApp
        {
            public static VividApp App;
            public static string Path;
            public static bool IsTool;
            public static string FPath;

            /// <summary>
            /// A nested class holding only static fields, filled by the path-based constructor.
            /// </summary>
            public class UserApp
            {
                public static string FPath;
                public static UserCode Code;
                public static dynamic Class;

            }

        }

        public static class UI
        {
            public static MyGUI.Managed.Gui Gui;
            public static MyGUI.Managed.GuiFactory Factory;
        }

        public static class Vivid
        {
            public static dynamic Class;
        }

        public static class World
        {
            public static TransformGraph Visual;
        }

        // ///////////////////////////////////////////////////////////////////////////////////////////////
        // Virtual Engine

        /// <summary>
        /// This function gets overriden by the Application layer
        /// </summary>
        public virtual void UpdateApp()
        {

        }

        /// <summary>
        /// This function gets overriden by the Application layer
        /// </summary>
        public virtual void DrawApp()
        {

        }

        public virtual void InitApp()
        {
            
        }

        // ------------------------------------------------------
        // Constructor
        public VividApp(int fW, int fH, bool fFS, string fApp, string api)
        {
            Info.FrameWidth = fW;
            Info.FrameHeight = fH;
            Info.FrameWindowed = !fFS;
            Info.App = fApp;

            // Must run before GetGPUCore, because the lookup below reads GPU.Map and fails on an
            // empty map.
            CreateGPUPrototypes();

            // The registered core acts as a prototype; SpawnInstance on it provides the GPU.Core
            // that Run uses.
            GPU.Core = GetGPUCore(api).SpawnInstance();
        }

        // Constructor
        public VividApp(string fApp, vGPUCore core, bool toolmode)
        {
            // Set up backend
            GPU.Core = core;

            // You have to do this 2 things for the system to be created
            CurApp.App = this;
            CurApp.Path = fApp;
            CurApp.IsTool = toolmode;


            // The app name is embedded in an address string, and FSHelper.AddrToPath converts it
            // to a path.
            string fp = "drives-:app-A=" + fApp + "-";
            CurApp.FPath = FSHelper.AddrToPath(fp);
            Console.WriteLine("FPATH=:" + CurApp.FPath);

            // The user app's address extends the same app address with its class folder. The
            // unresolved address cp is reused below to name the script file.
            string cp = "drives-:app-A=" + fApp + "->>classes->UserApp-";
            CurApp.UserApp.FPath = FSHelper.AddrToPath(cp);

            Console.WriteLine("APath=:" + CurApp.UserApp.FPath);

            // ------------------------------------------------------
            // Init Visual System
            CreateEngine();

            // CreateEngine has to run first, since registering this class below reads
            // World.Visual.Root.
            UserCode cVividSys = new UserCode(
                "drives-:engine->>classes->VividSystem-_class.cs");
            dynamic VividSys = cVividSys.CreateClass("*");
            // The system script is initialised with this app before it is stored in Vivid.Class
            // and attached as logic.
            VividSys.InitVividSystem(this);

            // Register In FrameWork
            Vivid.Class = VividSys;
            // TransformGraph.CreateRoot builds a TransformNode, which is what this as-cast
            // expects.
            Factory.Node.FromLogic(
                "VividSystemLogic",
                World.Visual.Root as TransformNode,
                VividSys);

            // ------------------------------------------------------
            // Init Application
            UserCode cApp = new UserCode(cp + "_class.cs");
            // The unresolved address cp plus "_class.cs" is passed, not the resolved
            // CurApp.UserApp.FPath.
            dynamic App = cApp.CreateClass("*");
            CurApp.UserApp.Class = App;

            // A new child node of the graph root carries the user application's logic.
            TransformNode AppCore = new TransformNode(
                "AppCore",
                World.Visual.Root as TransformNode);

            AppCore.AddLogic(App);
            // The app object is already attached to AppCore as logic when its InitApplication
            // runs.
            App.InitApplication(this);
        }


        public void CreateEngine()
        {
            // Replaces any previous visual graph, in the registry too, and makes it the current
            // graph for NodeGraph.
            NodeGraph.Current.Map.Remove("_GameVisual");
            World.Visual = new TransformGraph("_GameVisual");
            NodeGraph.Current.SetCurrent(World.Visual);
        }

        public void RegisterGPUCore(vGPUCore core, string id)
        {
            // Dictionary.Add throws ArgumentException if the id is already present, so registering
            // the same id twice fails.
            GPU.Map.Add(id, core);
        }

        public vGPUCore GetGPUCore(string id)
        {
            // The indexer throws KeyNotFoundException for an id that was never registered, for
            // example "DX9".
            return GPU.Map[id];
        }

        public bool CreateGPUPrototypes()
        {
            RegisterGPUCore(new GCDX10(), "DX10");
            RegisterGPUCore(new GCDX11(), "DX11");

            // Returns true on every path that completes; a duplicate id throws instead of
            // returning false.
            return true;
        }

        // Runs the apps main loop
        public virtual int Run(float desired_fps)
        {
            // Create the api and GUI
            GPU.Core.InitCore();
            // Passes !Info.FrameWindowed as the full-screen argument, which equals the fFS value
            // given to the size-based constructor.
            GPU.Core.CreateForm(
                0, 0,
                Info.FrameWidth, Info.FrameHeight,
                !Info.FrameWindowed,
                Info.App);

            // The core receives this app, and its return value becomes Run's exit result.
            return GPU.Core.RunCore(this);
        }
    }
}
