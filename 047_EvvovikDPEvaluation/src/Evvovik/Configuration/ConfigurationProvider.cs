namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IConfigurationProvider"/> interface.
    /// </summary>
    public sealed class ConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Gets the inspection image settings.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <returns>
        /// The inspection image settings.
        /// </returns>
        public IInspectionImageSettings GetInspectionImageSettings(VolumeSize volumeSize)
        {
            // Both methods build a new EvvovikSettings, so for the same volume size the step
            // settings and the image settings always agree.
            return new EvvovikSettings(volumeSize);
        }

        /// <summary>
        /// Gets the steps settings.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <returns>
        /// The steps settings.
        /// </returns>
        public IStepsSettings GetEvvovikStepsSettingsFor(VolumeSize volumeSize)
        {
            return new EvvovikSettings(volumeSize);
        }
    }
}
