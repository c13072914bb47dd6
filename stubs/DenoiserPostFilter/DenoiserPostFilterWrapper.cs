// Stand-in for the absent native denoiser (C++/CLI DenoiserPostFilterWrapper): an in-slice 3x3 sigma filter, run Iterations times with Sigma from the native XML parameters.
using System;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.DenoiserPostFilter
{
    public class DenoiserPostFilterWrapper : IDisposable
    {
        /// <summary>
        /// Each voxel becomes the mean of its 3x3 neighbours (itself included) whose value lies within Sigma of it.
        /// False when the parameters cannot be read.
        /// </summary>
        public unsafe bool Process(IPixelAccessor<float> pixels, IVolume<float> volume, string nativeParams)
        {
            int iterations;
            float sigma;
            try
            {
                var parameter = XmlHelper<DenoiserPostFilterParameter>.DeserializeFromString(nativeParams);
                iterations = parameter.Iterations;
                sigma = parameter.Sigma;
            }
            catch (Exception)
            {
                return false;
            }

            int w = pixels.Width, h = pixels.Height;
            for (int it = 0; it < iterations; it++)
            {
                Parallel.For(0, pixels.SliceCount, z =>
                {
                    float* data = (float*)pixels.GetSlicePointer(z);
                    var src = new float[w * h];
                    for (int i = 0; i < src.Length; i++)
                        src[i] = data[i];
                    for (int y = 0; y < h; y++)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            float center = src[y * w + x], sum = 0;
                            int n = 0;
                            for (int dy = Math.Max(0, y - 1); dy <= Math.Min(h - 1, y + 1); dy++)
                            {
                                for (int dx = Math.Max(0, x - 1); dx <= Math.Min(w - 1, x + 1); dx++)
                                {
                                    float v = src[dy * w + dx];
                                    if (Math.Abs(v - center) <= sigma)
                                    {
                                        sum += v;
                                        n++;
                                    }
                                }
                            }
                            data[y * w + x] = sum / n;
                        }
                    }
                });
            }
            return true;
        }

        public void Dispose()
        {
        }
    }
}
