using System.Collections.Generic;
using System.Collections.Specialized;

using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

namespace Evvovik.DeviceManager.API.Internal.DeviceManagement
{
    /// <summary>Registry that is used by Device plugins to manage devices.
    /// Devices are determined by an unique identifier. If a Guid has been given
    /// and exists, it will be updated with other informations.</summary>
    public interface IDeviceRegistrarInternal
    {
        /// <summary>
        /// Event handler for CollectionChanged event
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;


        /// <summary>
        /// Gets all devices.
        /// </summary>
        /// <returns>List of all managed devices.</returns>
        IEnumerable<IDevice> GetDevices();

        /// <summary>
        /// Gets a device by its guid.
        /// </summary>
        /// <param name="guid">Device GUID.</param>
        /// <returns>Device with matching guid or null.</returns>
        IDevice GetDevice(string guid);
    }
}
