namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    /// <summary>
    /// Interface for the Settings Model (View Models refers to this to know what type is returned in OnInitialize(settingsObj).)
    /// </summary>
    public interface ISettingsObject
    {
        /// <summary>
        /// Unique identifier of the settings object.
        /// </summary>
        string SettingsTypeIdentifier { get; }
    }
}
