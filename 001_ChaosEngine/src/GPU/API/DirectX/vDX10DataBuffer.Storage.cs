/*
 * Releases the buffer's data stream and its Direct3D 10 buffer, nulling each so a repeated
 * FreeData call does nothing.
 */
using System;
using SlimDX;
using System.IO;
using ChaosEngine.GPU.Core;

namespace ChaosEngine.GPU.API.DirectX
{
    public partial class vDX10DataBuffer : vDataBuffer
    {
        public DataStream Stream { get; set; }
        public SlimDX.Direct3D10.Buffer Data { get; set; }

        public override void FreeData()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
            if (Data != null)
            {
                Data.Dispose();
                Data = null;
            }
        }
    }
}
