using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Provides all required/needed configuration values.
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Retrieves all step settings.
        /// </summary>
        /// <param name="volumeSize">DIN PhantomSize for configuration volume size dependant settings.</param>
        /// <returns>Settings per step.</returns>
        IStepsSettings GetDin6868StepsSettingsFor(VolumeSize volumeSize);
        /// <summary>
        /// Retrieves all inspection image (inspection slice position) settings.
        /// </summary>
        /// <param name="volumeSize">DIN PhantomSize for configuration volume size dependant settings.</param>
        /// <returns>Setting for inspection image (inspection slice positions).</returns>
        IInspectionSlicePositions GetInspectionSlicePositions(VolumeSize volumeSize);
    }
}
