using Evvovik.DeviceManager.API.V1.Xray.Settings;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Defines an object for a constancy interval settings provider.
    /// </summary>
    public interface IConstancyIntervalSettingsProvider
    {
        /// <summary>
        /// Gets the constancy interval settings.
        /// </summary>
        /// <returns>An initialized settings object</returns>
        ConstancyIntervalSettings GetSettingsObject();

        /// <summary>
        /// Saves the specified <paramref name="settingsObject"/> to his constancy interval settings provider
        /// </summary>
        /// <param name="settingsObject">The settings object</param>
        void SaveSettings(ConstancyIntervalSettings settingsObject);
    }
}
