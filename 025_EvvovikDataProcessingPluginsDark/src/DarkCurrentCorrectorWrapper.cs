using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.DarkCurrentCorrector
{
    /// <summary>
    ///     Averages the dark frames and subtracts the mean dark image (or dark line) from the X-ray frames.
    /// </summary>
    public class DarkCurrentCorrectorWrapper : IDisposable
    {
        private int _minDCImageCount;
        private float _maxAdjDiff;
        private bool _lineBased;
        private bool _applySaltPepper;
        private float _saltPepperThreshold;
        private float _offset;

        private double[] _dcSum;
        private int _dcCount;
        private double _lastDcMean;

        public DarkCurrentCorrectorWrapper()
        {
            Initialize(0, float.MaxValue, false, false, 0, 0);
        }

        /// <summary>
        ///     Sets the parameters and drops the dark frames averaged so far.
        /// </summary>
        public void Initialize(int minDCImageCount, float maxAdjDiff, bool lineBased, bool applySaltPepper,
            float saltPepperThreshold, float offset)
        {
            _minDCImageCount = minDCImageCount;
            _maxAdjDiff = maxAdjDiff;
            _lineBased = lineBased;
            _applySaltPepper = applySaltPepper;
            _saltPepperThreshold = saltPepperThreshold;
            _offset = offset;
            _dcSum = null;
            _dcCount = 0;
            _lastDcMean = double.NaN;
        }

        /// <summary>
        ///     Adds the dark frames to the running sum; a frame whose mean differs from the previous used one by more than maxAdjDiff is skipped.
        /// </summary>
        public unsafe void ProcessDarkStack(IPixelAccessor<ushort> pixelAccessor)
        {
            var pixelCount = pixelAccessor.Width * pixelAccessor.Height;
            if (_dcSum == null)
                _dcSum = new double[pixelCount];
            else if (_dcSum.Length != pixelCount)
                throw new ArgumentException("Dark frames differ in size");

            for (int s = 0; s < pixelAccessor.SliceCount; s++)
            {
                var pixels = (ushort*) pixelAccessor.GetSlicePointer(s);
                double sum = 0;
                for (int i = 0; i < pixelCount; i++)
                    sum += pixels[i];
                var mean = sum / pixelCount;
                if (!double.IsNaN(_lastDcMean) && Math.Abs(mean - _lastDcMean) > _maxAdjDiff)
                    continue;

                _lastDcMean = mean;
                for (int i = 0; i < pixelCount; i++)
                    _dcSum[i] += pixels[i];
                _dcCount++;
            }
        }

        /// <summary>
        ///     Subtracts the mean dark image from every X-ray frame in place and adds the offset.
        /// </summary>
        public unsafe void ProcessXRayStack(IPixelAccessor<ushort> pixelAccessor)
        {
            if (_dcSum == null || _dcCount == 0 || _dcCount < _minDCImageCount)
                throw new InvalidOperationException(string.Format(
                    "{0} dark frames averaged, {1} required", _dcCount, _minDCImageCount));

            int width = pixelAccessor.Width, height = pixelAccessor.Height;
            if (_dcSum.Length != width * height)
                throw new ArgumentException("X-ray frames differ in size from the dark frames");

            var dc = GetDarkImage(width, height);
            for (int s = 0; s < pixelAccessor.SliceCount; s++)
            {
                var pixels = (ushort*) pixelAccessor.GetSlicePointer(s);
                for (int i = 0; i < dc.Length; i++)
                {
                    var value = Math.Round(pixels[i] - dc[i] + _offset);
                    pixels[i] = (ushort) Math.Clamp(value, ushort.MinValue, ushort.MaxValue);
                }
            }
        }

        /// <summary>
        ///     The mean dark image; line based, every row holds the column means over all rows.
        /// </summary>
        private double[] GetDarkImage(int width, int height)
        {
            var dc = new double[width * height];
            if (_lineBased)
            {
                var line = new double[width];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        line[x] += _dcSum[y * width + x];
                for (int x = 0; x < width; x++)
                    line[x] /= (double) _dcCount * height;
                if (_applySaltPepper)
                    SaltPepper(line, 0, width);
                for (int y = 0; y < height; y++)
                    Array.Copy(line, 0, dc, y * width, width);
            }
            else
            {
                for (int i = 0; i < dc.Length; i++)
                    dc[i] = _dcSum[i] / _dcCount;
                if (_applySaltPepper)
                    for (int y = 0; y < height; y++)
                        SaltPepper(dc, y * width, width);
            }

            return dc;
        }

        /// <summary>
        ///     Replaces each value that differs from the median of itself and its two neighbours by more than the threshold by that median.
        /// </summary>
        private void SaltPepper(double[] values, int start, int count)
        {
            var source = new double[count];
            Array.Copy(values, start, source, 0, count);
            for (int i = 0; i < count; i++)
            {
                double a = source[Math.Max(i - 1, 0)], b = source[i], c = source[Math.Min(i + 1, count - 1)];
                var median = Math.Max(Math.Min(a, b), Math.Min(Math.Max(a, b), c));
                if (Math.Abs(b - median) > _saltPepperThreshold)
                    values[start + i] = median;
            }
        }

        public void Dispose()
        {
            _dcSum = null;
        }
    }
}
