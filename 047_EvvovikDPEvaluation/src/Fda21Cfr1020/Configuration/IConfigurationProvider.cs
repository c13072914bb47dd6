using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    /// <summary>
    /// Provides all required/needed configuration values for the 21CFR1020.
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Retrieves all required step settings.
        /// </summary>
        /// <param name="volumeSize">DIN PhantomSize for configuration volume size dependant settings.</param>
        /// <returns>All achievable inspection image settings.</returns>
        IStepsSettings GetEvvovikStepsSettingsFor(VolumeSize volumeSize);

        /// <summary>
        /// Retrieves settings for inspection image creation.
        /// </summary>
        /// <param name="volumeSize">DIN PhantomSize for configuration volume size dependant settings.</param>
        /// <returns>All achievable inspection image settings.</returns>
        IInspectionImageSettings GetInspectionImageSettings(VolumeSize volumeSize);
    }
}
