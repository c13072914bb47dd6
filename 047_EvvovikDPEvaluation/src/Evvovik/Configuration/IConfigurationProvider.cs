using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    /// <summary>
    /// Gives step and inspection image settings per volume size for the Evvovik phantom.
    /// </summary>
    public interface IConfigurationProvider
    {
        IStepsSettings GetEvvovikStepsSettingsFor(VolumeSize volumeSize);
        IInspectionImageSettings GetInspectionImageSettings(VolumeSize volumeSize);
    }
}
