/*
 * Loads default regions of interest from a volume size and a volume diameter.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults
{
    public interface IRoiDefaultsFactory
    {
        IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize, double volumeDiameter);
    }
}
