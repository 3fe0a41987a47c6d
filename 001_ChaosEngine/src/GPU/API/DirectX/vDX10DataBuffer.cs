using System;
using ChaosEngine.GPU.Core;
using SlimDX.Direct3D10;
using Buffer = SlimDX.Direct3D10.Buffer;
using Device = SlimDX.Direct3D10.Device;

namespace ChaosEngine.GPU.API.DirectX
{
    public class vDX10DataBuffer : vDataBuffer
    {
        /// <summary>
        /// Data is the GPU buffer. Stream is used only during creation and is null afterwards.
        /// </summary>
        internal Buffer Data;
        internal SlimDX.DataStream Stream;
    }
}
