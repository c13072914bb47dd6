/*
 * Supplies settings for a given volume size; both methods return a new Fda21Cfr1020Settings built
 * from that size, so image export and step settings share the same values.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    public sealed class ConfigurationProvider : IConfigurationProvider
    {
        public IInspectionImageSettings GetInspectionImageSettings(VolumeSize volumeSize)
        {
            return new Fda21Cfr1020Settings(volumeSize);
        }

        public IStepsSettings GetEvvovikStepsSettingsFor(VolumeSize volumeSize)
        {
            return new Fda21Cfr1020Settings(volumeSize);
        }
    }
}
