/*
 * Fixed ROI starting values for the 8x8 volume size. The noise ROI is replaced by image-based
 * sizing during detection.
 */
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults
{
    public struct RoiDefaultsUK8x8 : IVolumeSizeDependantUKRois
    {
        /// <summary>
        /// Only this constructor fills the ROIs. The parameterless struct form leaves them null.
        /// </summary>
        public RoiDefaultsUK8x8(double volumeDiameter = 80.0)
        {
            MaterialIntensity = new RegionOfInterestMaterialIntensity(
                new RoiBaseClass(-8.3,  -18.9, 15, 8),
                new RoiBaseClass(-8.3,  -8.9,  15, 8),
                new RoiBaseClass(-8.3,  -28.9, 15, 8)
            );

            Noise = new RoiBaseClass(-16.4, -16.4, 32.8, 32.8);
        }

        public RoiBaseClass Noise { get; }

        public RegionOfInterestMaterialIntensity MaterialIntensity { get; }
    }
}
