using System;
using System.Linq;
using ChaosEngine.EngineCore;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;

namespace ChaosEngine.GPU.Core
{
    /// <summary>
    /// The abstract core of a graphics device!
    /// </summary>
    public abstract class vGPUCore : vObj
    {
        #region Abstract Members

        /// <summary>
        /// Spawns a new logical instance as a subclass of vGPUCore.
        /// </summary>
        public abstract vGPUCore SpawnInstance();
        /// <summary>
        /// Attempts to initialize the GPU, and returns a valid answer.
        /// </summary>
        public abstract bool InitGpu();
        /// <summary>
        /// Sets up with an embedded screen.
        /// </summary>
        public abstract bool EmbedCore(Control surface, String app);
        /// <summary>
        /// Begin embedded draw cycle.
        /// </summary>
        public abstract void EmbedBeginDraw();
        /// <summary>
        /// End embedded cycle.
        /// </summary>
        public abstract void EmbedEndDraw();
        /// <summary>
        /// Sets up the logical graphics device from X and Y positions in 2v and width/height.
        /// </summary>
        public abstract bool CreateForm(Int32 x, Int32 y, Int32 w, Int32 h, bool full, String app);

        /// <summary>
        /// Sends a VividApp or a vApp into the GPU and begins graphical processing.
        /// </summary>
        public abstract Int32 RunCore(dynamic app);

        /// <summary>
        /// Creates a vertex buffer.
        /// </summary>
        public abstract vDataBuffer CreateVertexBuffer(Single[] pos, Single[] uv, Single[] norm);
        /// <summary>
        /// Creates a buffer for indices.
        /// </summary>
        public abstract vDataBuffer CreateIndexBuffer(Int32[] indices);

        /// <summary>
        /// Loads an effect from an address that the backend turns into a file path.
        /// </summary>
        public abstract vEffect EffectFromFile(String addr);

        /// <summary>
        /// Set a named parameter on the given effect.
        /// </summary>
        public abstract void EffectSetFloat(vEffect fx, String name, Single v);
        public abstract void EffectSetMatrix(vEffect fx, String name, Matrix v);
        public abstract void EffectSetVector3(vEffect fx, String name, Vector3 v);
        public abstract void EffectSetVector4(vEffect fx, String name, Vector4 v);


        /// <summary>
        /// Renders indexed geometry using the given effect technique and pass.
        /// </summary>
        public abstract void DrawGeo(vDataBuffer vertices, vDataBuffer indices, vEffect fx, Int32 tech, Int32 pass);

        #endregion

        #region Real Members

        /// <summary>
        /// A string interpretation of the three-letter code assigned meaning of this particular API environment.
        /// </summary>
        private String apiEnglish;
        public String ApiEnglish
        {
            get { return apiEnglish; }
            set { apiEnglish = value; }
        }
        /// <summary>
        /// The color used to clear a drawing buffer.
        /// </summary>
        private Color clear;
        public Color ClearColor
        {
            get { return clear; }
            set { clear = value; }
        }
        /// <summary>
        /// The amount of cycles to perform update per rendercycle.
        /// </summary>
        private Int32 updateCycles;
        /// <summary>
        /// Number of update calls made before each draw in the run loop. The constructor sets it to
        /// 6, and zero or a negative value runs no updates but still draws.
        /// </summary>
        public Int32 UpdateCycles
        {
            get { return updateCycles; }
            set { updateCycles = value; }
        }

        /// <summary>
        /// Creates a new graphics device!
        /// </summary>
        public vGPUCore(String author, String version, String apiEng) 
        { 
            ApiEnglish = apiEng;
            Author = author;
            VersionString = version;
            UpdateCycles = 6;
        }

        /// <summary>
        /// Initializes the GPU!
        /// </summary>
        public Boolean InitCore()
        {
            // Only forwards to the backend's InitGpu, so the result is whatever the backend
            // reports.
            return InitGpu();
        }

        #endregion 
    }
}
