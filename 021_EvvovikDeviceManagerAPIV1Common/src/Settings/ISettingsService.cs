namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    /// <summary>
    /// Service which shall be used to access settings
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Loads requested settings object
        /// </summary>
        /// <typeparam name="T">Settings object type</typeparam>
        /// <returns>Settings object</returns>
        T LoadSettings<T>() where T : class, ISettingsObject, new();

        /// <summary>
        /// Persists settings object
        /// </summary>
        /// <typeparam name="T">Settings object type</typeparam>
        /// <param name="settingsObject">settings object</param>
        void SaveSettings<T>(T settingsObject) where T : class, ISettingsObject, new();

        /// <summary>
        /// Subscribes to changes of settings objects for the given type.
        /// </summary>
        /// <typeparam name="T">Settings object type</typeparam>
        /// <param name="action">Method to call after the settings object has been changed</param>
        void SubscribeSettingsChanged<T>(SettingsChangedHandler<T> action) where T : ISettingsObject;

        /// <summary>
        /// Unsubscribes from changes of settings objects for the given type.
        /// </summary>
        /// <typeparam name="T">Settings object type</typeparam>
        /// <param name="action">Method to call after the settings object has been changed</param>
        void UnsubscribeSettingsChanged<T>(SettingsChangedHandler<T> action) where T : ISettingsObject;
    }
}
