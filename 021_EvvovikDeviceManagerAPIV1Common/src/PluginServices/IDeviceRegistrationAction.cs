namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System;

    /// <summary>
    /// This interface shall be implemented to perform own device registration
    /// </summary>
    [Obsolete("This device registration interface is obsolete. Use IDeviceRegistrationCallback instead.")]
    public interface IDeviceRegistrationAction
    {
        /// <summary>
        /// Result of this property will be shown in the device registration dialog
        /// </summary>
        string DeviceTypeDisplayName { get; }

        /// <summary>
        /// This method will be called to implement custom device registration
        /// </summary>
        void RegisterDevice();
    }
}
