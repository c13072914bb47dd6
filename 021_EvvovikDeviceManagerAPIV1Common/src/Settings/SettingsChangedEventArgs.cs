namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    /// <summary>
    /// Event handler for settings changed
    /// </summary>
    /// <typeparam name="T">Type of settings</typeparam>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Arguments</param>
    public delegate void SettingsChangedHandler<T>(object sender, SettingsChangedEventsArgs<T> e) where T : ISettingsObject;
}
