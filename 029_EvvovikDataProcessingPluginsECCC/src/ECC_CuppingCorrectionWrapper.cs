using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.ECC_CuppingCorrection
{
    public class ECC_CuppingCorrectionWrapper : IDisposable
    {
        private readonly float[] _weights;

        public ECC_CuppingCorrectionWrapper(float[] weights)
        {
            _weights = weights;
        }

        /// <summary>
        /// Replaces every pixel p of every slice by the cupping polynomial sum(weights[i] * p^i), in place.
        /// </summary>
        public unsafe void CalcPolynomial(IPixelAccessor<float> access)
        {
            int pixels = access.Width * access.Height;
            for (int s = 0; s < access.SliceCount; s++)
            {
                var data = (float*)access.GetSlicePointer(s);
                for (int i = 0; i < pixels; i++)
                {
                    float p = data[i];
                    float result = 0f;
                    // This is Horner's scheme, and weights[0] is the constant term. Weights {1, 2,
                    // 3} at p = 2 give (3*2 + 2)*2 + 1 = 17 = 1 + 4 + 12. Empty weights write 0 to
                    // every pixel.
                    for (int w = _weights.Length - 1; w >= 0; w--)
                    {
                        result = result * p + _weights[w];
                    }
                    data[i] = result;
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
