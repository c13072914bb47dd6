using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.Device;

namespace Evvovik.DeviceManager.API.V1.Xray.DeviceRegistration
{
    /// <summary>
    /// Device registrations from the imaging server network. Lookups are by string UID and by
    /// device type.
    /// </summary>
    public interface ISidexisNetworkDeviceService
    {
        /// <summary>
        /// An event indicating that the devices registration has changed.
        /// Spams way to many events and should never be used anymore.
        ///
        /// This event exists due to backwards compatibility reasons.
        /// Please use <see cref="DevicesChangedV2"/> instead.
        /// </summary>
        event EventHandler<RegisteredDeviceChangedEventArgs> DevicesChanged;

        /// <summary>
        /// An event indicating that the devices registration changed.
        /// This event only fires once when the action is finished.
        /// </summary>
        event EventHandler<RegisteredDeviceChangedEventArgs> DevicesChangedV2;

        /// <summary>
        /// Gets all device registrations from the service.
        /// </summary>
        /// <returns></returns>
        IEnumerable<RegisteredDeviceInfo> GetDeviceRegistrations();

        /// <summary>
        /// Gets a list of device registrations filtered by the specified device type.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        IEnumerable<RegisteredDeviceInfo> GetDeviceRegistrationsByDeviceType(string deviceType);

        /// <summary>
        /// Gets an device registration by its UID.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        RegisteredDeviceInfo GetRegisteredDeviceInfo(string uid);

        /// <summary>
        /// Registers a new device to the set of registered devices. A device that has already registered 
        /// with matching criteria will be updated with the new information.
        /// </summary>
        /// <param name="networkDevice"></param>
        /// <returns></returns>
        Task RegisterOrUpdateDeviceAsync(DeviceRegistrationInfo networkDevice);

        /// <summary>
        /// Unregisters the device with the specified uid. Will do nothing of the passed UID is invalid or if no
        /// device is found with that UID.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task UnregisterDeviceAsync(string deviceId);
    }
}
