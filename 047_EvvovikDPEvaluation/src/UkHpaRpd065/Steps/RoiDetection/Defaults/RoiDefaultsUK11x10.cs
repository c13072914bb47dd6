/*
 * Fixed ROI starting values for the 11x10 volume size. RoiDetectionUKStep later resizes the noise
 * ROI and, given an axial kernel, moves the material ROIs.
 */
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults
{
    public struct RoiDefaultsUK11x10 : IVolumeSizeDependantUKRois
    {
        /// <summary>
        /// Create it with an argument, as RoiDefaultsUKFactory does. Writing new
        /// RoiDefaultsUK11x10() yields the zeroed struct with null ROIs.
        /// </summary>
        public RoiDefaultsUK11x10(double volumeDiameter = 110.0)
        {
            MaterialIntensity = new RegionOfInterestMaterialIntensity(
                new RoiBaseClass(-1.4,  -27.1, 18.5, 8),
                new RoiBaseClass(-1.4,  -17.1, 18.5, 8),
                new RoiBaseClass(-1.4,  -37.1, 18.5, 8)
            );

            Noise = new RoiBaseClass(-22.5, -22.5, 45.0, 45.0);
        }

        public RoiBaseClass Noise { get; }

        public RegionOfInterestMaterialIntensity MaterialIntensity { get; }
    }
}
