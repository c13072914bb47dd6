using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Interface for an QualityCheckDeviceService.
    ///
    /// The devices are persisted in a SQL database for saving and linking with quality checks.
    /// 
    /// Some of the methods are for now only existing for legacy reasons and don't actually do anything.
    /// The DeviceManager contains two different services (ws, rx) resulting in duplicated methods and mapping.
    /// This interface might be reconsidered when the new DeviceManager Architecture is available.
    /// </summary>
    public interface IQualityCheckDeviceService
    {
        /// <summary>
        /// Retrieves the list of all devices.
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync();

        /// <summary>
        /// Retrieves the list of devices filtered by deviceType. Can be null, in which all devices are retrieved.
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync(string deviceTypeFilter);

        /// <summary>
        /// Retrieves the list of devices filtered by deviceType. Can be null, in which all devices are retrieved.
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <param name="includeDeleted"></param>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync(string deviceTypeFilter, bool includeDeleted);

        /// <summary>
        /// Retrieves the list of devices filtered by deviceType. Can be null, in which all devices are retrieved.
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync(string deviceTypeFilter, bool includeDeleted, bool includeInactive);

        /// <summary>
        /// Retrieves the list of devices filtered by deviceType. Can be null, in which all devices are retrieved.
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <param name="includeOldDevices"></param>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync(string deviceTypeFilter, bool includeDeleted, bool includeInactive, bool includeOldDevices);

        /// <summary>
        /// Retrieves the list of devices filtered by deviceType. Can be null, in which all devices are retrieved.
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns></returns>
        Task<IEnumerable<DeviceInfo>> GetDevicesAsync(
            string deviceTypeFilter = null,
            bool? includeDeleted = null,
            bool? includeInactive = null);

        /// <summary>
        /// Gets a device by its UID.
        /// </summary>
        /// <param name="deviceUid"></param>
        /// <returns></returns>
        Task<DeviceInfo> GetDeviceByUidAsync(string deviceUid);

        /// <summary>
        /// Gets a device by its GUID.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task<DeviceInfo> GetDeviceByGuidAsync(Guid deviceId);

        /// <summary>
        /// Adds a new device which is stored on the server as is. The device guid must be newly generated on the client to guarantee uniqueness between all stored devices on all servers.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        Task<DeviceInfo> AddDeviceAsync(NewDeviceInfo device);

        /// <summary>
        /// Updates an existing device.
        /// </summary>
        /// <param name="uid">The device uid to update</param>
        /// <param name="updateDeviceInfo"></param>
        /// <returns></returns>
        Task UpdateDeviceAsync(string uid, UpdateDeviceInfo updateDeviceInfo);

        /// <summary>
        /// Deletes a device, but stores it in the history for reference.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task DeleteDeviceAsync(Guid deviceId);

        /// <summary>
        /// Undeletes a device by its UID and restores the device from the deleted device collection.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task UndeleteDeviceAsync(Guid deviceId);

        /// <summary>
        /// Gets a list of known hardware sets for all devices.
        /// </summary>
        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns></returns>
        Task<IEnumerable<HardwareSetInfo>> GetHardwareSetsAsync(bool? includeDeleted, bool includeInactive);

        /// <summary>
        /// Gets an hardware set by its UID.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        Task<HardwareSetInfo> GetHardwareSetByUidAsync(string uid);

        /// <summary>
        /// Updates the specified hardware set. Can also be used to modify, add or remove hardware components from it.
        /// </summary>
        /// <param name="hardwareSet"></param>
        /// <returns></returns>
        Task UpdateHardwareSetAsync(HardwareSetInfo hardwareSet);

        /// <summary>
        /// Updates an hardware set including all its hardware components with all quality check details. May optionally 
        /// invalidate all acceptance tests.
        /// </summary>
        /// <param name="hardwareSet">The hardware set to update</param>
        /// <param name="invalidateAcceptanceTests">Wether all acceptance quality check should be invalidated</param>
        /// <returns></returns>
        Task UpdateHardwareSetWithComponentsAsync(HardwareSetInfo hardwareSet, bool invalidateAcceptanceTests = true);

        /// <summary>
        /// Deletes an hardware set. 
        /// </summary>
        /// <param name="hardwareSet"></param>
        /// <returns></returns>
        Task DeleteHardwareSetAsync(Guid hardwareSet);

        /// <summary>
        /// Undeletes an hardware set and restoress it from the deleted device collection.
        /// </summary>
        /// <param name="hardwareSet"></param>
        /// <returns></returns>
        Task UndeleteHardwareSetAsync(Guid hardwareSet);

        /// <summary>
        /// Sets an hardware set to the 'active' state. Further operations on this hardware set
        /// are now possible through the OWS.
        /// </summary>
        /// <param name="hardwareSetUId"></param>
        /// <returns></returns>
        Task ActivateHardwareSet(string hardwareSetUId);

        /// <summary>
        /// Sets an hardware set to the 'inactive' state. Further operations on this hardware set are restricted.
        /// An inactive hardware set can be reactivated at any time.
        /// </summary>
        /// <param name="hardwareSetUId"></param>
        /// <returns></returns>
        Task DeactivateHardwareSet(string hardwareSetUId);

        /// <summary>
        /// Deletes an hardware component. Stores the component in the history for reference.
        /// </summary>
        /// <param name="hardwareComponentGuid"></param>
        /// <returns></returns>
        Task DeleteHardwareComponentAsync(Guid hardwareComponentGuid);

        /// <summary>
        /// Updates the specified hardware component and optionally invalidates all acceptance tests related to the 
        /// hardware component.
        /// </summary>
        /// <param name="component">The hardware component to update</param>
        /// <param name="invalidateAcceptanceTests">Wether all acceptance quality check should be invalidated</param>
        /// <returns></returns>
        Task UpdateHardwareComponentAsync(HardwareComponentInfo component, bool invalidateAcceptanceTests = true);

        /// <summary>
        /// Gets a HardwareComponent. References the unique index of a component.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        Task<HardwareComponentInfo> GetHardwareComponentAsync(string name, string serialNumber);

        /// <summary>
        /// Adds a new hardware set to the device.
        /// </summary>
        /// <param name="hardwareSet"></param>
        /// <param name="deviceGuid"></param>
        /// <returns></returns>
        Task<HardwareSetInfo> AddHardwareSetToDeviceAsync(HardwareSetInfo hardwareSet, Guid deviceGuid);

        /// <summary>
        /// Adds a new hardware component to an existing hardware set.
        /// </summary>
        /// <param name="hardwareSetInfo">The hardware set to add the new component to</param>
        /// <param name="hardwareComponent">The new hardware component to add</param>
        /// <returns></returns>
        Task<HardwareComponentInfo> AddHardwareComponentToHardwareSetAsync(HardwareSetInfo hardwareSetInfo, HardwareComponentInfo hardwareComponent);

        /// <summary>
        /// Removes an existing hardware component from an hardware set. The component will be removed from the list of components and stored in the history.
        /// The hardware set must have at least one component with the provided name and must be have more than zero components or the operation will fail.
        /// </summary>
        /// <param name="hardwareSetGuid"></param>
        /// <param name="hardwareComponentGuid"></param>
        /// <returns></returns>
        Task RemoveHardwareComponentFromHardwareSetAsync(Guid hardwareSetGuid, Guid hardwareComponentGuid);

        /// <summary>
        /// Sets the active state of an OWS device or one of its components. All components are identified by their UId as typically the serial of the component.
        /// </summary>
        /// <param name="activeStateRequest">The active state request</param>
        /// <returns></returns>
        Task SetActiveStates(UpdateDeviceActiveStateRequest activeStateRequest);

        /// <summary>
        /// Sets a device and all of its components to "active". Executes this call blocking.
        /// </summary>
        /// <param name="deviceId">The device guid of the device to activate</param>
        /// <returns></returns>
        Task ActivateDevice(Guid deviceId);

        /// <summary>
        /// Deactivates a device and all its components. 
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task DeactivateDevice(Guid deviceId);

        /// <summary>
        /// Sets a hardware component with the given name and serial number to "active".
        /// Executes this call blocking.
        /// </summary>
        /// <param name="name">The name of the hardware component. Has to match perfectly.</param>
        /// <param name="serialNumber">The serial number of the hardware component. Has to match perfectly.</param>
        /// <returns></returns>
        Task ActivateHardwareComponent(string name, string serialNumber);

        /// <summary>
        /// Deactivates a single hardware component with the given name and serial number.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        Task DeactivateHardwareComponent(string name, string serialNumber);
    }
}
