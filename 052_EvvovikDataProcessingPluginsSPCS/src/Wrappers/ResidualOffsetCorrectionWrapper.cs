using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers
{
    /// <summary>
    /// Residual offset (lag) correction: the factory calibration holds one coefficient k_j per preceding frame
    /// (j = 1..framesBeforeCount); each frame (with its value offset added back) loses sum_j k_j * frame(t - j)
    /// and is written as ushort, limited to 0..65535. The frame history restarts with each partial image.
    /// </summary>
    public class ResidualOffsetCorrectionWrapper : IDisposable
    {
        private readonly int _framesBeforeCount;
        private readonly LinkedList<float[]> _previousFrames = new LinkedList<float[]>();
        private float[] _coefficients;

        public ResidualOffsetCorrectionWrapper(int framesBeforeCount)
        {
            _framesBeforeCount = framesBeforeCount;
        }

        public bool Initialize(string vendorSerialNumber, BlobAccessor calibration)
        {
            // On failure the coefficients stay as they were, so an accessor never initialised
            // keeps returning false from CorrectStack.
            if (_framesBeforeCount < 0 || calibration.FloatCount < _framesBeforeCount)
            {
                return false;
            }
            // The first float is k_1, the weight of the frame just before.
            _coefficients = calibration.ReadFloats(0, _framesBeforeCount);
            return true;
        }

        /// <summary>
        /// Call at the start of each partial image so frames of the previous one are not
        /// subtracted.
        /// </summary>
        public void ClearOffsetBuffer()
        {
            _previousFrames.Clear();
        }

        public unsafe bool CorrectStack(IPixelAccessor<float> input, IPixelAccessor<ushort> output, float valueOffset)
        {
            int size = input.Width * input.Height;
            if (_coefficients == null || output.Width != input.Width || output.Height != input.Height || output.SliceCount != input.SliceCount)
            {
                return false;
            }
            for (int s = 0; s < input.SliceCount; s++)
            {
                float* src = (float*)input.GetSlicePointer(s);
                ushort* dst = (ushort*)output.GetSlicePointer(s);
                // A new array per frame, since it is kept in the history.
                var frame = new float[size];
                for (int i = 0; i < size; i++)
                {
                    // The history stores these offset-added, uncorrected frames, not the corrected
                    // output.
                    frame[i] = src[i] + valueOffset;
                }
                for (int i = 0; i < size; i++)
                {
                    double value = frame[i];
                    int j = 0;
                    // The history runs newest first, so coefficient j meets frame t - j. Early
                    // frames of a partial image get fewer terms.
                    foreach (var previous in _previousFrames)
                    {
                        value -= _coefficients[j++] * previous[i];
                    }
                    // Math.Round rounds halves to even, so 2.5 gives 2. -3.2 gives 0 and 70000
                    // gives 65535.
                    dst[i] = (ushort)Math.Clamp(Math.Round(value), 0, ushort.MaxValue);
                }
                // With no coefficients, no history is kept.
                if (_framesBeforeCount > 0)
                {
                    _previousFrames.AddFirst(frame);
                    // Only the newest framesBeforeCount frames are kept.
                    if (_previousFrames.Count > _framesBeforeCount)
                    {
                        _previousFrames.RemoveLast();
                    }
                }
            }
            return true;
        }

        public void Dispose()
        {
            _previousFrames.Clear();
        }
    }
}
