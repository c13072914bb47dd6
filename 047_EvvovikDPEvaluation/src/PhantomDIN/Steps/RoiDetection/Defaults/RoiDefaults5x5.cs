using System;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Defaults for the region of interests applied to type volume 125 mm.
    /// </summary>
    public struct RoiDefaults5x5 : IVolumeSizeDependantRois
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoiDefaults5x5"/> struct.
        /// </summary>
        /// <param name="volumeDiameter">Volume diameter in mm.</param>
        public RoiDefaults5x5(
            double volumeDiameter = 50)
        {
            // Entry values are:
            // x-Position, y-Position, width and height relativ DIN kernel (Do NOT CHANGE!)
            ModulationTransferFunction = new RegionOfInterestBounds(
                new RoiBaseClass(-20.0, -19.0, 5.0, 8.0),
                new RoiBaseClass(0.0, -19.0, 5.0, 8.0));

            // These fixed CNR ROI positions are replaced by detected positions whenever a kernel
            // is found; width and height stay as given here.
            ContrastToNoiseRatio = new RegionOfInterestBounds(
                lowerBound: new RoiBaseClass(-1.5, 4.5, 10.0, 8.0),
                upperBound: new RoiBaseClass(2.5, 4.5, 10.0, 8.0));

            // The ROI side is the diameter times sqrt(0.02), rounded up to a whole mm; for the
            // default 50 mm: ceil(7.07) = 8.
            var size = Math.Ceiling(volumeDiameter * Math.Sqrt(0.02));
            // The four outer ROIs lie a quarter of the diameter (12.5 mm for 50) from the centre.
            // Each position subtracts half the size so the given point is the ROI's corner and the
            // square is centred.
            var offset = volumeDiameter / 4.0;
            Homogeneity = new RegionOfInterestLayout(
                center: new RoiBaseClass(-size*0.5, -size * 0.5, size, size),
                left: new RoiBaseClass(-offset - size*0.5, -size * 0.5, size, size),
                lower: new RoiBaseClass(-size * 0.5, offset - size * 0.5, size, size),
                right: new RoiBaseClass(offset - size * 0.5, -size * 0.5, size, size),
                upper: new RoiBaseClass(-size * 0.5, -offset - size * 0.5, size, size));
        }

        /// <summary>
        /// Gets the contrast to noise ratio phantoms.
        /// </summary>
        /// <value>
        /// The contrast to noise ratio.
        /// </value>
        public RegionOfInterestBounds ContrastToNoiseRatio { get; }

        /// <summary>
        /// Gets the homogeneity phantoms.
        /// </summary>
        /// <value>
        /// The homogenity.
        /// </value>
        public RegionOfInterestLayout Homogeneity { get; }

        /// <summary>
        /// Gets the two ROIs of the modulation transfer phantoms.
        /// </summary>
        /// <value>
        /// The modulation transfer function.
        /// </value>
        public RegionOfInterestBounds ModulationTransferFunction { get; }
    }
}
