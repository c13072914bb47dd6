using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers
{
    /// <summary>
    /// Averages offset frames into a dark image and subtracts it from projection frames (ushort in, float out).
    /// In fallback mode the frames are only converted.
    /// </summary>
    public class DcCorrectionWrapper : IDisposable
    {
        private float[] _darkImage;
        private bool _fallbackMode;

        /// <summary>
        /// Averages the frames after the first skipCount ones (all frames when there are no more than skipCount).
        /// </summary>
        public unsafe bool CreateDarkCorrectionImage(IPixelAccessor<ushort> darkFrames, int skipCount)
        {
            var first = darkFrames.SliceCount > skipCount ? Math.Max(skipCount, 0) : 0;
            var count = darkFrames.SliceCount - first;
            if (count <= 0)
                return false;

            var pixelCount = darkFrames.Width * darkFrames.Height;
            var sum = new double[pixelCount];
            for (int s = first; s < darkFrames.SliceCount; s++)
            {
                var pixels = (ushort*) darkFrames.GetSlicePointer(s);
                for (int i = 0; i < pixelCount; i++)
                    sum[i] += pixels[i];
            }

            _darkImage = new float[pixelCount];
            for (int i = 0; i < pixelCount; i++)
                _darkImage[i] = (float) (sum[i] / count);
            _fallbackMode = false;
            return true;
        }

        public void SwitchToFallbackMode()
        {
            _fallbackMode = true;
        }

        /// <summary>
        /// output = input - dark image, frame by frame; false without a dark image (outside fallback mode) or on a size mismatch.
        /// </summary>
        public unsafe bool CorrectXRayImages(IPixelAccessor<ushort> input, IPixelAccessor<float> output)
        {
            var pixelCount = input.Width * input.Height;
            if (output.Width != input.Width || output.Height != input.Height || output.SliceCount != input.SliceCount)
                return false;
            if (!_fallbackMode && (_darkImage == null || _darkImage.Length != pixelCount))
                return false;

            for (int s = 0; s < input.SliceCount; s++)
            {
                var src = (ushort*) input.GetSlicePointer(s);
                var dst = (float*) output.GetSlicePointer(s);
                for (int i = 0; i < pixelCount; i++)
                    dst[i] = _fallbackMode ? src[i] : src[i] - _darkImage[i];
            }
            return true;
        }

        public void Dispose()
        {
            _darkImage = null;
        }
    }
}
