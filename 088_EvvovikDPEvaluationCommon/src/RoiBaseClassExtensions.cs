/*
 * Converts ROIs between millimetre coordinates centred on the image and pixel coordinates counted
 * from its corner. It also defines RegionOfInterestLayout, a null-checked set of five ROIs that
 * the homogeneity and uniformity calculations take.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common
{
    public sealed class RegionOfInterestLayout
    {
        /// <summary>
        /// All five ROIs must be non-null; the constructor throws ArgumentNullException naming the
        /// first null one, checked in the order center, left, lower, right, upper.
        /// </summary>
        public RegionOfInterestLayout(RoiBaseClass center, RoiBaseClass left, RoiBaseClass lower, RoiBaseClass right, RoiBaseClass upper)
        {
            Center = center ?? throw new ArgumentNullException(nameof(center));
            Left   = left   ?? throw new ArgumentNullException(nameof(left));
            Lower  = lower  ?? throw new ArgumentNullException(nameof(lower));
            Right  = right  ?? throw new ArgumentNullException(nameof(right));
            Upper  = upper  ?? throw new ArgumentNullException(nameof(upper));
        }

        public RoiBaseClass Center { get; }

        public RoiBaseClass Left { get; }

        public RoiBaseClass Lower { get; }

        public RoiBaseClass Right { get; }

        public RoiBaseClass Upper { get; }
    }

    public static class RoiBaseClassExtensions
    {
        public static IRoi ToPixelRoi(this RoiBaseClass roi, IImageInfo img)
        {
            // Divides millimetres by pixel size, shifts by half the image size and adds 0.5 before
            // rounding; e.g. XPosMM 10, pixel width 0.5 and width 512 give 20 + 0.5 + 256 = 276.5,
            // which Math.Round's default round-to-even makes 276.
            return new BasicRoi((int)Math.Round((roi.XPosMM / img.PixelSize.Width) + 0.5 + (img.Width / 2d)),
                                (int)Math.Round((roi.YPosMM / img.PixelSize.Height) + 0.5 + (img.Height / 2d)),
                                (int)Math.Round((roi.WidthMM / img.PixelSize.Width)),
                                (int)Math.Round((roi.HeightMM / img.PixelSize.Height)));
        }

        public static RoiBaseClass ToAxialRoiMM<T>(IRoi inRoi, IPixelSize pixelSize, int volSizeX, int volSizeY)
        {
            // Reverses the pixel mapping without the 0.5 shift; volSizeX / 2 is integer division,
            // so a size of 513 puts the centre at 256.
            return new RoiBaseClass(
                (double)((inRoi.X - volSizeX / 2) * pixelSize.Width),
                (double)((inRoi.Y - volSizeY / 2) * pixelSize.Height),
                (double)((inRoi.Width) * pixelSize.Width),
                (double)((inRoi.Height) * pixelSize.Height)
            );
        }

        public static RoiBaseClass ToSagittalCoronalRoiMM<T>(IRoi inRoi, IPixelSize pixelSize, int volSizeX, int volSizeZ) // Sagittal and coronar share Y resolution.
        {
            // Same arithmetic as the axial case, except that the vertical offset is centred on
            // volSizeZ, the slice's row count.
            return new RoiBaseClass(
                (double)((inRoi.X - volSizeX / 2) * pixelSize.Width),
                (double)((inRoi.Y - volSizeZ / 2) * pixelSize.Height),
                (double)((inRoi.Width) * pixelSize.Width),
                (double)((inRoi.Height) * pixelSize.Height)
            );
        }
    }
}
