/*
 * Supplies default region-of-interest layouts for two volume sizes, 17x13 and 8x8. Each has fixed
 * rectangle pairs for the modulation transfer function and contrast-to-noise measurements, plus
 * five equal homogeneity squares whose size and spacing scale with the volume diameter. Both
 * structs compute homogeneity the same way and differ only in the fixed rectangles and the default
 * diameter.
 */
using System;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults
{
    public struct RoiDefaults17x13 : IVolumeSizeDependantRois
    {
        /// <summary>
        /// Calling new RoiDefaults17x13() with no argument uses the struct's implicit parameterless
        /// constructor rather than this one, leaving all three properties at their defaults; pass a
        /// diameter to get the layout.
        /// </summary>
        public RoiDefaults17x13(double volumeDiameter = 170)
        {
            ModulationTransferFunction = new RegionOfInterestBounds(new RoiBaseClass(-15.5, 16.5, 5, 8), new RoiBaseClass(8.0, 16.5, 5, 8));
            ContrastToNoiseRatio = new RegionOfInterestBounds(new RoiBaseClass(2, -2.5, 10, 8), new RoiBaseClass(6, -2.5, 10, 8));
            
            // The side is diameter times sqrt(0.02), rounded up, so each square covers about 2
            // percent of the squared diameter. Example for 170: 24.04 rounds to 25 and roiMiddle
            // is 42.5, giving a centre square (-12.5, -12.5, 25, 25) and one at (-55, -12.5, 25,
            // 25).
            var homogeneityRoiDimension = Math.Ceiling(volumeDiameter * Math.Sqrt(0.02));
            var roiMiddle = volumeDiameter / 4.0;
            
            Homogeneity = new RegionOfInterestLayout(new RoiBaseClass(-homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-roiMiddle - homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-homogeneityRoiDimension * 0.5, roiMiddle - homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(roiMiddle - homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-homogeneityRoiDimension * 0.5, -roiMiddle - homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension));
        }

        public RegionOfInterestBounds ContrastToNoiseRatio { get; }
        public RegionOfInterestLayout Homogeneity { get; }
        public RegionOfInterestBounds ModulationTransferFunction { get; }
    }

    public struct RoiDefaults8x8 : IVolumeSizeDependantRois
    {
        public RoiDefaults8x8(double volumeDiameter = 80)
        {
            ModulationTransferFunction = new RegionOfInterestBounds(new RoiBaseClass(-15, 18.5, 5, 8), new RoiBaseClass(10.0, 18.5, 5, 8));
            ContrastToNoiseRatio = new RegionOfInterestBounds(new RoiBaseClass(-7, 7.5, 10, 8), new RoiBaseClass(-3, 7.5, 10, 8));
            
            // For the default 80: 11.31 rounds up to 12 and roiMiddle is 20, so the centre square
            // is (-6, -6, 12, 12).
            var homogeneityRoiDimension = Math.Ceiling(volumeDiameter * Math.Sqrt(0.02));
            var roiMiddle = volumeDiameter / 4.0;
            
            Homogeneity = new RegionOfInterestLayout(new RoiBaseClass(-homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-roiMiddle - homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-homogeneityRoiDimension * 0.5, roiMiddle - homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(roiMiddle - homogeneityRoiDimension * 0.5, -homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension),
                new RoiBaseClass(-homogeneityRoiDimension * 0.5, -roiMiddle - homogeneityRoiDimension * 0.5, homogeneityRoiDimension, homogeneityRoiDimension));
        }

        public RegionOfInterestBounds ContrastToNoiseRatio { get; }
        public RegionOfInterestLayout Homogeneity { get; }
        public RegionOfInterestBounds ModulationTransferFunction { get; }
    }
}
