/*
 * Adds to the DirectX 10 effect wrapper a settable reference to its SlimDX Effect object.
 */
using SlimDX.Direct3D10;
using ChaosEngine.GPU.Core;

namespace ChaosEngine.GPU.API.DirectX
{
    public partial class vDX10Effect : vEffect
    {
        private SlimDX.Direct3D10.Effect mFX;

        public SlimDX.Direct3D10.Effect FX { get { return mFX; } set { mFX = value; } }
    }
}
