/*
 * Fixed ROI starting values for the 17x13 volume size. Unlike the other size sets, it also defines
 * a Kernel ROI.
 */
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults
{
    public struct RoiDefaultsUK17x13 : IVolumeSizeDependantUKRois
    {
        /// <summary>
        /// Pass an argument. A bare new RoiDefaultsUK17x13() produces the default struct, whose
        /// ROIs are all null.
        /// </summary>
        public RoiDefaultsUK17x13(double volumeDiameter = 170.0)
        {
            // The three material ROIs differ only in their second value, by steps of 10. This
            // matches the 10 mm Y spacing that RoiDetectionUKStep applies.
            MaterialIntensity = new RegionOfInterestMaterialIntensity(
                new RoiBaseClass(-8.8,  -21.7, 18.5, 8),
                new RoiBaseClass(-8.8,  -11.7, 18.5, 8),
                new RoiBaseClass(-8.8,  -31.7, 18.5, 8)
            );

            Noise = new RoiBaseClass(-35.2, -35.2, 70.4, 70.4);

            Kernel = new RoiBaseClass(-19.6, -22.7, 40.0, 40.0);
        }

        public RoiBaseClass Noise { get; }

        public RoiBaseClass Kernel { get;  }

        public RegionOfInterestMaterialIntensity MaterialIntensity { get; }
    }
}
