/*
 * Pairs a volume size with its diameter and the number of pixels to crop.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IVolumeSizeDependantSettings
    {
        VolumeSize VolumeSize { get; }
        double VolumeDiameter { get; }
        uint NumberOfPixelsToCrop { get; }
    }
}
