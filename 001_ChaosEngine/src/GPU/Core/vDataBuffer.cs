/*
 * Backend-neutral buffer base. GCDX11 sets Count to the number of pos floats for vertex buffers
 * and the number of indices for index buffers.
 */
using System;

namespace ChaosEngine.GPU.Core
{
    public abstract class vDataBuffer
    {
        public abstract void CreateBuffer();
        public abstract void SetData(float[] data);
        public abstract void FreeData();

        private Int32 count;
        public Int32 Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
