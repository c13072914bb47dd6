using System;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.GaussianHighLowPassPostFilter.Wrapper
{
    /// <summary>
    /// Separable Gaussian low pass over the three axes of a locked float volume, in place; borders are clamped.
    /// </summary>
    public static class GaussianHighLowPassPostFilterWrapper
    {
        public static unsafe void ProcessVolume(IPixelAccessor<float> volume, float sigma, int kernelsize)
        {
            // Integer division gives the radius, so kernel sizes 4 and 5 both give radius 2 and
            // five taps. A size below 2 or a sigma that is not positive leaves the volume
            // unchanged.
            int radius = kernelsize / 2;
            if (radius < 1 || sigma <= 0)
                return;

            var kernel = new float[2 * radius + 1];
            float sum = 0;
            for (int i = -radius; i <= radius; i++)
            {
                kernel[i + radius] = (float)Math.Exp(-(i * i) / (2.0 * sigma * sigma));
                sum += kernel[i + radius];
            }
            // Dividing by the sum makes the weights add up to 1, so a flat region keeps its value.
            // With sigma 1 and radius 1 the raw weights 0.607, 1, 0.607 sum to 2.213 and become
            // 0.274, 0.452, 0.274.
            for (int i = 0; i < kernel.Length; i++)
                kernel[i] /= sum;

            int width = volume.Width, height = volume.Height, depth = volume.SliceCount;
            var slices = new IntPtr[depth];
            for (int z = 0; z < depth; z++)
                slices[z] = volume.GetSlicePointer(z);

            // x and y inside each slice
            Parallel.For(0, depth, z =>
            {
                float* data = (float*)slices[z];
                // Each line is copied out before it is written back, so every output reads
                // unfiltered neighbours. The buffer is sized for the longer of row and column so
                // one buffer serves both passes.
                var line = new float[Math.Max(width, height)];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                        line[x] = data[y * width + x];
                    for (int x = 0; x < width; x++)
                        data[y * width + x] = Convolve(line, width, x, kernel, radius);
                }
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                        line[y] = data[y * width + x];
                    for (int y = 0; y < height; y++)
                        data[y * width + x] = Convolve(line, height, y, kernel, radius);
                }
            });

            // z across the slices
            if (depth > 1)
            {
                // This runs only after every slice has finished its x and y passes. Each task owns
                // one row y across all slices, so no two tasks write the same pixel.
                Parallel.For(0, height, y =>
                {
                    var line = new float[depth];
                    for (int x = 0; x < width; x++)
                    {
                        int pos = y * width + x;
                        for (int z = 0; z < depth; z++)
                            line[z] = ((float*)slices[z])[pos];
                        for (int z = 0; z < depth; z++)
                            ((float*)slices[z])[pos] = Convolve(line, depth, z, kernel, radius);
                    }
                });
            }
        }

        private static float Convolve(float[] line, int length, int center, float[] kernel, int radius)
        {
            float value = 0;
            for (int k = -radius; k <= radius; k++)
            {
                // Out-of-range taps reuse the nearest edge sample. For example, center 0 with k =
                // -2 reads line[0].
                int i = Math.Min(length - 1, Math.Max(0, center + k));
                value += kernel[k + radius] * line[i];
            }
            return value;
        }
    }
}
