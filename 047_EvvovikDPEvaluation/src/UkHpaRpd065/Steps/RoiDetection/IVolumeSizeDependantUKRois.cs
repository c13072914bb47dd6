/*
 * Groups the noise region of interest with the material intensity regions.
 */
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection
{
    public interface IVolumeSizeDependantUKRois
    {
        RoiBaseClass Noise { get; }
        RegionOfInterestMaterialIntensity MaterialIntensity { get; }
    }
}
