using System;
using System.IO;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Reads frame after frame of width × height × bitDepth/8 bytes from a headerless raw file.
    /// </summary>
    public sealed class RawReader
    {
        private readonly string _path;
        private readonly int _frameBytes;

        public RawReader(string path, int width, int height, int bitDepth)
        {
            _path = path;
            // For example, 1024 × 1024 at 16 bits gives 2,097,152 bytes.
            _frameBytes = width * height * bitDepth / 8;
        }

        public ArraySegment<byte> GetSlice(short sliceNo)
        {
            var buffer = new byte[_frameBytes];

            // The file is opened per slice with shared read access, so other readers are not
            // locked out.
            using (var stream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The long cast keeps offsets of high slice numbers from overflowing int.
                // ReadExactly throws if the frame runs past the end of the file.
                stream.Seek((long)sliceNo * _frameBytes, SeekOrigin.Begin);
                stream.ReadExactly(buffer, 0, _frameBytes);
            }

            return new ArraySegment<byte>(buffer);
        }
    }
}
