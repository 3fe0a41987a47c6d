using System;
using ChaosEngine.GPU.Core;
using SlimDX.Direct3D10;
using Buffer = SlimDX.Direct3D10.Buffer;
using Device = SlimDX.Direct3D10.Device;

namespace ChaosEngine.GPU.API.DirectX
{
    /// <summary>
    /// FX is set by GCDX10.EffectFromFile. DrawGeo casts to this type to reach it.
    /// </summary>
    public partial class vDX10Effect : vEffect
    {
    }
}
