/*
 * Returns step settings and inspection slice positions, each selected by volume size.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IConfigurationProvider
    {
        IStepsSettings GetUKStepsSettingsFor(VolumeSize volumeSize);
        IInspectionSlicePositions GetInspectionSlicePositions(VolumeSize volumeSize);

    }
}
