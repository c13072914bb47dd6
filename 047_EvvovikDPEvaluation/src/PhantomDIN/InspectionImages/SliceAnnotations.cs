/*
 * Draws a text caption and thin horizontal marker ROIs onto float or ushort images and volume
 * slices through an injectable native common wrapper. Each method dispatches on the runtime
 * element type, and other types throw NotSupportedException. The slice overloads pass the slice as
 * an IImage to the image overloads. Marker rows are placed by converting a Z position, shifted by
 * the structure-element offset, into a slice-relative vertical coordinate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    public sealed class SliceAnnotations : ISliceAnnotations
    {
        public SliceAnnotations(ICommonWrapper nativeWrapper = null)
        {
            NativeWrapper = nativeWrapper ?? new CommonWrapper();
        }

        private ICommonWrapper NativeWrapper { get; }

        /// <summary>
        /// The caption is drawn at pixel (5,5). captionColor is converted to the pixel type with
        /// the invariant culture, so the color must fit in float or ushort.
        /// </summary>
        public void RenderCaption<T>(ref IImage<T> image, string caption, T captionColor)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (image is null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            if (image is IImage<float> floatImg)
            {
                NativeWrapper.RenderTextToImage(floatImg, caption, 5, 5, captionColor.ToSingle(CultureInfo.InvariantCulture));
            }
            else if (image is IImage<ushort> uShortImg)
            {
                NativeWrapper.RenderTextToImage(uShortImg, caption, 5, 5, captionColor.ToUInt16(CultureInfo.InvariantCulture));
            }
            else
            {
                throw new NotSupportedException("Unsupported image precision: " + typeof(T).Name);
            }
        }

        /// <summary>
        /// Without a color argument, the wrapper's own overload chooses the text value.
        /// </summary>
        public void RenderCaption<T>(IImage<T> image, string caption) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (image is null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            if (image is IImage<float> floatImg)
            {
                NativeWrapper.RenderTextToImage(floatImg, caption, 5, 5);
            }
            else if (image is IImage<ushort> uShortImg)
            {
                NativeWrapper.RenderTextToImage(uShortImg, caption, 5, 5);
            }
            else
            {
                throw new NotSupportedException("Unsupported image precision: " + typeof(T).Name);
            }
        }

        /// <summary>
        /// The image overload receives a local copy of the reference, so slice itself is never
        /// replaced. Only what the wrapper draws reaches the caller.
        /// </summary>
        public void RenderCaption<T>(ref IVolumeSlice<T> slice, string caption, T captionColor)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            IImage<T> img = slice;
            RenderCaption(ref img, caption, captionColor);
        }

        public void RenderCaption<T>(ref IVolumeSlice<T> slice, string caption) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            IImage<T> img = slice;
            RenderCaption(img, caption);
        }

        /// <summary>
        /// The marker spans 95% of the physical width, centred on x = 0, and is one pixel row high.
        /// Example: 400 px at 0.5 mm gives 200 mm, so X = -95 and width = 190. With Z 10, offset 2,
        /// origin -20 and a height of 300 px at 0.5 mm, Y = 10 + 2 + 20 - 75 = -43.
        /// </summary>
        public void RenderAxialSlicePositions<T>(ref IVolumeSlice<T> slice, double slicePositionZ, double structureElementOffsetZ) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            double width = slice.Width * slice.PixelSize.Width;

            var roi = new RoiBaseClass(
                -0.95 * width / 2, slicePositionZ + structureElementOffsetZ - slice.VolumeParameter.Origin[2] - slice.Height * slice.PixelSize.Height / 2,
                0.95 * width, slice.PixelSize.Height);

            // The sign is flipped, so the example above ends at YPosMM 43, and a larger Z gives a
            // smaller Y.
            roi.YPosMM *= -1;

            if (slice is IVolumeSlice<float> floatSlice)
            {
                NativeWrapper.RenderROIToImage(floatSlice, roi);
            }
            else if (slice is IVolumeSlice<ushort> ushortSlice)
            {
                NativeWrapper.RenderROIToImage(ushortSlice, roi);
            }
            else
            {
                throw new NotSupportedException("Unsupported image precision: " + typeof(T).Name);
            }
        }

        /// <summary>
        /// Draws one marker per position, with the same geometry as RenderAxialSlicePositions. The
        /// type check runs inside the loop, so an empty list draws nothing and never throws, even
        /// for an unsupported type.
        /// </summary>
        public void RenderInspectionSlicePositions<T>(ref IVolumeSlice<T> slice,
            IEnumerable<double> axialInspectionSlicesPositionsZ,
            double structureElementOffsetZ) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            foreach (double z in axialInspectionSlicesPositionsZ)
            {
                double width = slice.Width * slice.PixelSize.Width;
                
                var roi = new RoiBaseClass(
                    -0.95 * width / 2, z + structureElementOffsetZ - slice.VolumeParameter.Origin[2] - slice.Height * slice.PixelSize.Height / 2,
                    0.95 * width, slice.PixelSize.Height);

                roi.YPosMM *= -1;

                if (slice is IVolumeSlice<float> floatSlice)
                {
                    NativeWrapper.RenderROIToImage(floatSlice, roi);
                }
                else if (slice is IVolumeSlice<ushort> ushortSlice)
                {
                    NativeWrapper.RenderROIToImage(ushortSlice, roi);
                }
                else
                {
                    throw new NotSupportedException("Unsupported image precision: " + typeof(T).Name);
                }
            }
        }
    }
}
