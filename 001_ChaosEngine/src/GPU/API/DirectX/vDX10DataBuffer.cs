/*
 * Both overrides do nothing. GCDX10 fills the buffer's Stream, Data and Count directly when it
 * creates buffers.
 */
using System;
using ChaosEngine.GPU.Core;
using SlimDX.Direct3D10;
using Buffer = SlimDX.Direct3D10.Buffer;
using Device = SlimDX.Direct3D10.Device;

namespace ChaosEngine.GPU.API.DirectX
{
    public partial class vDX10DataBuffer : vDataBuffer
    {
        public override void CreateBuffer()
        {
        }
        public override void SetData(float[] data)
        {
        }
    }
}
