/*
 * Offers two helpers over a native wrapper, which callers may inject and which defaults to a new
 * PhantomDINWrapper. ResizeImage scales float or ushort images to a square size. GetMaxGrayValue
 * finds the brightest voxel among the axial slices at the given Z positions. Each helper chooses
 * its code path from the runtime element type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    public sealed class ImageOperations : IImageOperations
    {
        public ImageOperations(IPhantomDINWrapper nativeWrapper = null)
        {
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
        }

        private IPhantomDINWrapper NativeWrapper { get; }

        /// <summary>
        /// Width and height are both set to newWidthAndHeight. Element types other than float and
        /// ushort throw NotSupportedException.
        /// </summary>
        public IImage<T> ResizeImage<T>(IImage<T> image, uint newWidthAndHeight) where T : IComparable,
            IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // Float
            if (image is IImage<float> floatImage)
            {
                var resizedImg = NativeWrapper.ResizeImg(floatImage, (int)newWidthAndHeight, (int)newWidthAndHeight) as IImage<T>;

                // The source pixel size is copied unchanged. A 512 to 256 resize with 0.2 mm
                // pixels therefore still reports 0.2 mm per pixel.
                resizedImg.PixelSize = floatImage.PixelSize;

                return resizedImg;
            }

            // Unsigned short (UInt16)
            if (image is IImage<ushort> uShortImage)
            {
                var resizedImg = NativeWrapper.ResizeImg(uShortImage, (int)newWidthAndHeight, (int)newWidthAndHeight) as IImage<T>;

                resizedImg.PixelSize = uShortImage.PixelSize;

                return resizedImg;
            }

            throw new NotSupportedException("Unsupported image precision: " + typeof(T).Name);
        }

        public T GetMaxGrayValue<T>(
            IVolume<T> volume,
            IEnumerable<double> axialInspectionSlicesPositionsZ,
            double structureElementOffsetZ) where T : IComparable, IFormattable, IConvertible, IComparable<T>,
            IEquatable<T>
        {
            // The search starts from voxel (0,0,0). If no position maps to a valid slice, that
            // voxel's value is returned.
            T max = volume.At(0, 0, 0);

            foreach (double slicePosition in axialInspectionSlicesPositionsZ)
            {
                // Calc z slice index
                int zPosition = (int)((slicePosition + structureElementOffsetZ - volume.VolParameter.Origin[2]) / volume.VoxelSizeZ);
                // The index is (position + offset - originZ) / voxelSizeZ, truncated toward zero.
                // For example, position 10, offset 2, origin -20 and voxel size 0.5 give index 64.
                // Values just below the origin, between -1 and 0, also truncate to slice 0.
                // Indices outside the volume are skipped.
                if (zPosition < 0 || zPosition >= volume.VolSizeZ)
                {
                    continue;
                }

                // Find max value in slice
                T sliceMaxValue = volume.GetSlice(zPosition).Data.Max();

                // Update and save max value
                if (max.CompareTo(sliceMaxValue) < 0)
                {
                    max = sliceMaxValue;
                }
            }

            return max;
        }
    }
}
