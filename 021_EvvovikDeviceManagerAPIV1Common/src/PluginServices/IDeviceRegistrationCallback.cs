namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    /// <summary>
    /// Registration entry offered in the device registration dialog; supersedes
    /// IDeviceRegistrationAction and adds an optional icon.
    /// </summary>
    public interface IDeviceRegistrationCallback
    {
        /// <summary>
        /// Result of this property will be shown in the device registration dialog
        /// </summary>
        string DeviceTypeDisplayName { get; }

        /// <summary>
        /// Key of image which should be used to visualize the available display name.
        /// </summary>
        /// <remarks>
        /// By default property is null. If the property is returning null
        /// no image will be shown in the ui.
        /// </remarks>
        string IconResourceKey { get; }

        /// <summary>
        /// This method will be called to implement custom device registration
        /// </summary>
        void RegisterDevice();
    }
}
