namespace Evvovik.DeviceManager.API.V1.Common.DeviceManagement
{
    using System.Collections.Generic;

    /// <summary>
    /// Exposes the functionality of a Device Registration Service
    /// </summary>
    public interface IDeviceRegistrar
    {
        /// <summary>
        /// Gets the registered devices from the underlying Device Registration Service
        /// </summary>
        /// <returns>A registered <see cref="IDevice" /> that maps to the properties of a DeviceRegistration object of the Device Registration Service</returns>
        IEnumerable<IDevice> GetDevices();

        /// <summary>
        /// Registers a device whose unique id is not already in the Device Registration Service
        /// with the underlying Device Registration Service, otherwise,
        /// updates the properties of that device registration.
        /// </summary>
        /// <param name="device">The device to register or update</param>
        void RegisterOrUpdateDevice(IDevice device);

        /// <summary>
        /// Registers a list of devices using last writer wins if already in the list
        /// </summary>
        /// <param name="devices">The devices to register or update</param>
        void RegisterOrUpdateDevices(IEnumerable<IDevice> devices);

        /// <summary>
        /// Unregisters a list of devices
        /// </summary>
        /// <param name="toDelete">The devices to unregister</param>
        void UnregisterDevices(IEnumerable<IDevice> toDelete);
    }
}
