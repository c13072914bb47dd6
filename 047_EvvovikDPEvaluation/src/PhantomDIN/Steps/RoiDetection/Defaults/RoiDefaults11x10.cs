using System;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Defaults for the region of interests applied to type volume 75 mm.
    /// </summary>
    public struct RoiDefaults11x10 : IVolumeSizeDependantRois
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoiDefaults11x10"/> struct.
        /// </summary>
        /// <param name="volumeDiameter">Volume diameter in mm.</param>
        public RoiDefaults11x10(
            double volumeDiameter = 110)
        {
            // Entry values are:
            // x-Position, y-Position, width and height relativ DIN kernel (Do NOT CHANGE!)
            ModulationTransferFunction = new RegionOfInterestBounds(
                new RoiBaseClass(-5, 7.5, 5, 8),
                new RoiBaseClass(18.5, 7.5, 5, 8));

            // These fixed CNR ROI positions are replaced by detected positions whenever a kernel
            // is found; width and height stay as given here.
            ContrastToNoiseRatio = new RegionOfInterestBounds(
                lowerBound: new RoiBaseClass(2.0, -2.5, 10.0, 8.0),
                upperBound: new RoiBaseClass(6.0, -2.5, 10.0, 8.0));


            // The ROI side is the diameter times sqrt(0.02), rounded up to a whole mm; for the
            // default 110 mm: ceil(15.56) = 16.
            var size = Math.Ceiling(volumeDiameter * Math.Sqrt(0.02));
            // The four outer ROIs lie a quarter of the diameter (27.5 mm for 110) from the centre,
            // and each square is centred on its point.
            var offset = volumeDiameter / 4.0;
            Homogeneity = new RegionOfInterestLayout(
                center: new RoiBaseClass(-size*0.5, -size * 0.5, size, size),
                left: new RoiBaseClass(-offset - size * 0.5, -size * 0.5, size, size),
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
