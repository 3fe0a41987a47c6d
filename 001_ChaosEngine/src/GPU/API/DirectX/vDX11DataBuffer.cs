/*
 * Backs vDataBuffer with Direct3D 11 objects. Data is the GPU buffer, Stream is a staging
 * DataStream that GCDX11 fills and disposes when it creates a buffer, and Layout is the input
 * layout that GCDX11.DrawGeo builds and replaces on each draw. CreateBuffer and SetData do
 * nothing, because GCDX11's CreateVertexBuffer and CreateIndexBuffer fill these objects directly.
 */
using System;
using ChaosEngine.GPU.Core;
using SlimDX;
using SlimDX.Direct3D11;
using Buffer = SlimDX.Direct3D11.Buffer;

namespace ChaosEngine.GPU.API.DirectX
{
    public class vDX11DataBuffer : vDataBuffer
    {
        #region Members
        Buffer m_data;
        DataStream m_stream;
        InputLayout m_layout;
        #endregion

        #region Properties
        public Buffer Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }
        public DataStream Stream
        {
            get
            {
                return m_stream;
            }
            set
            {
                m_stream = value;
            }
        }
        public InputLayout Layout
        {
            get
            {
                return m_layout;
            }
            set
            {
                m_layout = value;
            }
        }
        #endregion

        #region Functions
        public override void CreateBuffer()
        {
            
        }
        public override void SetData(float[] data)
        {
            
        }
        /// <summary>
        /// Disposes the stream and the buffer and sets each to null, so a second call does nothing.
        /// Layout is not touched.
        /// </summary>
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
        #endregion

    }
}
