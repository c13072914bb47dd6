using System;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.BilateralPostFilter.Wrapper
{
    /// <summary>
    /// Bilateral filter over a locked float volume, in place: Gaussian spatial weight (SigmaSpatial, voxels) times
    /// Gaussian range weight (SigmaRange, grey values) in a cube of KernelHalfWidth, or a square per slice for the
    /// slicewise implementations; repeated Iterations times. With ApplyTransform the grey values are raised to Gamma
    /// before filtering and back afterwards. All implementations run on the CPU; borders are clamped.
    /// </summary>
    public class BilateralPostFilterWrapper : IDisposable
    {
        public unsafe void ProcessVolume(IPixelAccessor<float> volume, BilateralPostFilterParameter parameter)
        {
            int width = volume.Width, height = volume.Height, depth = volume.SliceCount;
            int radius = Math.Max(0, parameter.KernelHalfWidth);
            // Implementations whose name ends in SLICEWISE get no depth extent, so the kernel
            // stays inside one slice.
            int radiusZ = parameter.Implementation.ToString().EndsWith("SLICEWISE") ? 0 : radius;
            var slices = new IntPtr[depth];
            for (int z = 0; z < depth; z++)
                slices[z] = volume.GetSlicePointer(z);

            int side = 2 * radius + 1, sideZ = 2 * radiusZ + 1;
            // Spatial weights are computed once, indexed [dz][dy][dx] with offsets shifted to
            // start at 0. Example: radius 1 and radiusZ 0 give a 1x3x3 table.
            var spatial = new float[sideZ * side * side];
            for (int dz = -radiusZ; dz <= radiusZ; dz++)
                for (int dy = -radius; dy <= radius; dy++)
                    for (int dx = -radius; dx <= radius; dx++)
                        spatial[((dz + radiusZ) * side + dy + radius) * side + dx + radius] =
                            (float)Math.Exp(-(dx * dx + dy * dy + dz * dz) / (2.0 * parameter.SigmaSpatial * parameter.SigmaSpatial));
            // Range weight is exp(diff * diff * rangeFactor), that is exp(-diff² / (2
            // SigmaRange²)).
            double rangeFactor = -1.0 / (2.0 * parameter.SigmaRange * parameter.SigmaRange);

            if (parameter.ApplyTransform)
                Transform(slices, width * height, parameter.Gamma);

            var source = new float[depth][];
            // Iterations of 0 or less leave the volume unfiltered apart from the transform round
            // trip.
            for (long iteration = 0; iteration < parameter.Iterations; iteration++)
            {
                // Each pass reads from a copy of the whole volume taken before any slice is
                // written, because the parallel slices overwrite their data in place while
                // neighbouring slices still read it.
                for (int z = 0; z < depth; z++)
                {
                    source[z] = new float[width * height];
                    System.Runtime.InteropServices.Marshal.Copy(slices[z], source[z], 0, width * height);
                }

                Parallel.For(0, depth, z =>
                {
                    float* target = (float*)slices[z];
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            float centre = source[z][y * width + x];
                            double sum = 0, weightSum = 0;
                            for (int dz = -radiusZ; dz <= radiusZ; dz++)
                            {
                                // Neighbours beyond the volume edge repeat the border slice, row
                                // or column.
                                float[] plane = source[Math.Clamp(z + dz, 0, depth - 1)];
                                for (int dy = -radius; dy <= radius; dy++)
                                {
                                    int row = Math.Clamp(y + dy, 0, height - 1) * width;
                                    for (int dx = -radius; dx <= radius; dx++)
                                    {
                                        float value = plane[row + Math.Clamp(x + dx, 0, width - 1)];
                                        float diff = value - centre;
                                        double weight = spatial[((dz + radiusZ) * side + dy + radius) * side + dx + radius] * Math.Exp(diff * diff * rangeFactor);
                                        sum += weight * value;
                                        weightSum += weight;
                                    }
                                }
                            }
                            // With nonzero sigmas the centre voxel adds weight 1, so weightSum is
                            // at least 1.
                            target[y * width + x] = (float)(sum / weightSum);
                        }
                });
            }

            // Raising to 1/Gamma undoes the forward transform.
            if (parameter.ApplyTransform)
                Transform(slices, width * height, 1.0f / parameter.Gamma);
        }

        private static unsafe void Transform(IntPtr[] slices, int count, float gamma)
        {
            foreach (IntPtr slice in slices)
            {
                float* data = (float*)slice;
                for (int i = 0; i < count; i++)
                    data[i] = MathF.CopySign(MathF.Pow(MathF.Abs(data[i]), gamma), data[i]);
            }
        }

        public void Dispose()
        {
        }
    }
}
