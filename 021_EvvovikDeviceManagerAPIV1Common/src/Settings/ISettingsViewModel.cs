namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    using System.ComponentModel;

    /// <summary>
    /// This should be implemented by settings ViewModels
    /// </summary>
    public interface ISettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Called after view was shown. Call LoadSettings (SettingsService) to initialize bindings.
        /// </summary>
        void OnInitialize();

        /// <summary>
        /// Called before settings will be saved.
        /// Call SaveSettings (SettingsService) to save settings OR set the settings object
        /// </summary>
        void OnSave();

        /// <summary>
        /// Returns true if the settings are changed 
        /// Is used for UI appearance and hint after closing the page 
        /// </summary>
        bool IsDirty { get; }
    }
}
