/*
 * Loads default regions of interest from a volume size and a volume diameter.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults
{
    public interface IRoiDefaultsUKFactory
    {
        IVolumeSizeDependantUKRois LoadDefaultsFor(VolumeSize volumeSize, double volumeDiameter);
    }
}
