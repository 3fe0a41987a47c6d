/*
 * Keeps process-wide application settings, the registry of GPU core prototypes and the active core
 * in static classes shared by every vApp. The constructor records the frame settings, registers
 * the DirectX prototypes and spawns the active core from the chosen one. Run then initialises that
 * core, opens its window and passes the application to RunCore, whose result it returns.
 * Subclasses supply UpdateApp, DrawApp and InitApp.
 */
using System;
using System.Collections.Generic;

using ChaosEngine.GPU.Core;
using ChaosEngine.GPU.API.DirectX;

namespace ChaosEngine.EngineCore
{
    // Application Base Class.
    public abstract class vApp
    {
        // Properties.
        public static class Info
        {
            public static int FrameWidth = 0;
            public static int FrameHeight = 0;
            public static Boolean FrameWindowed = false;
            public static String App = "";
        }

        public static class GPU
        {
            public static vGPUCore Core;
            public static Dictionary<String, vGPUCore> Map = new Dictionary<String, vGPUCore>();
        }

        public static class UI
        {
            public static MyGUI.Managed.Gui Gui;
            public static MyGUI.Managed.GuiFactory Factory;
        }

        // Members.
        public vApp(Int32 fW, Int32 fH, Boolean fFS, String fApp, String api)
        {
            vApp.Info.FrameWidth = fW;
            vApp.Info.FrameHeight = fH;
            // Stores the inverse of the fullscreen flag; Run inverts it again when creating the
            // form.
            vApp.Info.FrameWindowed = !fFS;
            vApp.Info.App = fApp;

            // Set-up GPU.
            CreateGPUPrototypes();
            // Throws KeyNotFoundException unless api names a registered core, "DX10" or "DX11".
            // The registered core serves as a prototype, and the active core is an instance
            // spawned from it.
            vApp.GPU.Core = GetGPUCore(api).SpawnInstance();
        }
        /// <summary>
        /// Dictionary.Add throws on an id already present, and the map is static, so constructing a
        /// second vApp fails when CreateGPUPrototypes registers "DX10" again.
        /// </summary>
        public void RegisterGPUCore(vGPUCore core, String id) { vApp.GPU.Map.Add(id, core); }
        public vGPUCore GetGPUCore(String id) { return vApp.GPU.Map[id]; }
        public Boolean CreateGPUPrototypes()
        {
            // API.
            RegisterGPUCore(new GCDX10(), "DX10");
            RegisterGPUCore(new GCDX11(), "DX11");
            return true;
        }
        public virtual Int32 Run(Single desired_fps)
        {
            // Init Core.
            vApp.GPU.Core.InitCore();
            
            // Create Window.
            vApp.GPU.Core.CreateForm(0, 0, vApp.Info.FrameWidth, vApp.Info.FrameHeight, !vApp.Info.FrameWindowed, vApp.Info.App);

            // Execute App.
            return vApp.GPU.Core.RunCore(this);            
        }

        // Virtuals
        public abstract void UpdateApp();
        public abstract void DrawApp();
        public abstract void InitApp();
    }
}
