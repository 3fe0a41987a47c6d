// Stand-in for SlimDX's DataStream: a fixed-size block of bytes written at Position.
using System;

namespace SlimDX
{
    public class DataStream : IDisposable
    {
        private readonly byte[] bytes;

        public DataStream(long sizeInBytes, bool canRead, bool canWrite)
        {
            bytes = new byte[sizeInBytes];
        }

        public long Position { get; set; }
        public long Length { get { return bytes.Length; } }

        public void Write<T>(T value) where T : struct
        {
            WriteRange(new[] { value });
        }

        /// <summary>
        /// Copies the values' bytes at Position and moves past them; writing past the end throws.
        /// </summary>
        public void WriteRange<T>(T[] data) where T : struct
        {
            int count = System.Buffer.ByteLength(data);
            System.Buffer.BlockCopy(data, 0, bytes, (int)Position, count);
            Position += count;
        }

        internal byte[] ReadBytes(int count)
        {
            byte[] read = new byte[count];
            System.Buffer.BlockCopy(bytes, (int)Position, read, 0, count);
            Position += count;
            return read;
        }

        public void Dispose()
        {
        }
    }
}
