namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System;
    using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

    /// <summary>
    /// Executes an action before device is being deregistered
    /// </summary>
    [Obsolete("Use asnc version of device deletion actions: IAsyncDeleteDeviceAction.")]
    public interface IDeviceDeregistrationAction
    {
        /// <summary>
        /// Device types this deletion hook applies to; unlike the other device action interfaces
        /// this one is settable.
        /// </summary>
        string[] DeviceTypes { get; set; }

        /// <summary>
        /// Executes custom code before device is being deleted
        /// </summary>
        void UnregisterDevice(IDevice device);

    }
}
