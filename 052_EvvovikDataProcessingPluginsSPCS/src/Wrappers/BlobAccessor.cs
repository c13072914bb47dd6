using System;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers
{
    /// <summary>
    /// Read access to a factory calibration blob: consecutive little-endian float32 values.
    /// </summary>
    public sealed class BlobAccessor : IDisposable
    {
        private byte[] _blob;

        public BlobAccessor(byte[] blob)
        {
            _blob = blob;
        }

        /// <summary>
        /// Trailing bytes short of a whole float are ignored. A null or disposed blob counts 0.
        /// </summary>
        public int FloatCount => (_blob?.Length ?? 0) / sizeof(float);

        public float[] ReadFloats(int start, int count)
        {
            var values = new float[count];
            // start and count are in floats. A range past the end of the blob, or a disposed blob,
            // throws.
            Buffer.BlockCopy(_blob, start * sizeof(float), values, 0, count * sizeof(float));
            return values;
        }

        public void Dispose()
        {
            _blob = null;
        }
    }
}
