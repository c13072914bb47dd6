using System;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Provides some extension functions on volumes.
    /// </summary>
    public static class VolumeExtension
    {
        /// <summary>
        /// Detects a kernel roi, in this case, this volume is seen as if it was a 2D image, If this is not correct,
        /// then feel free to adjust this function.
        /// </summary>
        /// <typeparam name="T">The type of the volume.</typeparam>
        /// <param name="volIn">The volume which's contents are used to detect the kernel.</param>
        /// <returns>The detected roi region of the kernel.</returns>
        public static IRoi DetectDINKernelRoi<T>(this IVolume<T> volIn)
        {
            // Throws on a null volume before any sizes are read.
            if (volIn == null)
            {
                throw new ArgumentNullException(nameof(volIn));
            }

            var x = volIn.VolSizeX;
            var y = volIn.VolSizeY;

            // The new image starts at zero, so the loop below can add to it directly. Pixel sizes
            // come from the voxel sizes.
            var tmpBasicImg = new BasicImage<float>(x, y)
            {
                PixelSizeX = (float)volIn.VoxelSizeX,
                PixelSizeY = (float)volIn.VoxelSizeY
            };

            // calculate average. well, we could do it better, but lets keep it easy.
            foreach (var slice in volIn.GetSlices())
            {
                // Assumes each slice holds at least VolSizeX*VolSizeY values, stored in the same
                // order as the image.
                for (var i = 0; i < tmpBasicImg.Width * tmpBasicImg.Height; ++i)
                {
                    // Each slice adds its value divided by SliceCount, so the sum is the mean. For
                    // 4 slices with value 8 each, the pixel adds 2 four times and ends at 8. Every
                    // T value goes through Convert.ChangeType, so T must be convertible to float.
                    tmpBasicImg.Data[i] += (float)Convert.ChangeType(slice.Data[i], TypeCode.Single) / volIn.SliceCount;
                }
            }

            // detect roi
            return tmpBasicImg.DetectDinKernelRoi();
        }
    }
}
