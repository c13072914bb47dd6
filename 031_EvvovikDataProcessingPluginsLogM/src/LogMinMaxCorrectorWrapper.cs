using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.LogMinMaxCorrector
{
    /// <summary>
    ///     Logarithmises intensities through a lookup table: ln(I0 / I), limited to the range from 0 to ln(I0),
    ///     interpolated linearly between table entries. Pixels holding the float mask value are left as they are.
    /// </summary>
    public class LogMinMaxCorrectorWrapper : IDisposable
    {
        private float[] _lut;
        private float _floatMask;

        public void InitLinearLogLut(float i0Normal, float floatMask, int logTabSize)
        {
            _floatMask = floatMask;
            _lut = new float[logTabSize];
            for (int i = 0; i < logTabSize; i++)
            {
                // I below 1 counts as 1 (the maximum), I above I0 as I0 (the minimum, 0)
                var intensity = Math.Min(Math.Max(i, 1), i0Normal);
                _lut[i] = (float) Math.Log(i0Normal / intensity);
            }
        }

        public unsafe void ApplyLinearLogLut(IImage<float> image)
        {
            using (var pixelAccessor = image.Lock())
                ApplyLinearLogLut(pixelAccessor);
        }

        public unsafe void ApplyLinearLogLut(IPixelAccessor<float> pixelAccessor)
        {
            if (_lut == null)
                throw new InvalidOperationException("InitLinearLogLut has not been called");

            var pixelCount = pixelAccessor.Width * pixelAccessor.Height;
            var last = _lut.Length - 1;
            for (int s = 0; s < pixelAccessor.SliceCount; s++)
            {
                var pixels = (float*) pixelAccessor.GetSlicePointer(s);
                for (int i = 0; i < pixelCount; i++)
                {
                    if (pixels[i] == _floatMask)
                        continue;

                    var x = Math.Min(Math.Max(pixels[i], 0f), last);
                    var index = (int) x;
                    var next = Math.Min(index + 1, last);
                    pixels[i] = _lut[index] + (x - index) * (_lut[next] - _lut[index]);
                }
            }
        }

        public void Dispose()
        {
            _lut = null;
        }
    }
}
