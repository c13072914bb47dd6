/*
 * Declares the operations of a device service over devices, hardware sets, hardware components and
 * quality checks, plus the links between them. Reads return the Info types. Creation takes a New
 * request object and returns the created Info, and updates take a Guid plus an Update or request
 * object. Delete and undelete come in pairs that take only a Guid, and most list methods take
 * includeDeleted and includeInactive flags that default to false.
 */
using VelnoLin.Api.DeviceService.V4.Types.Query;
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public interface IDeviceService
    {
        #region Devices
        DeviceInfo TryGetDeviceByUid(string deviceUid);

        DeviceInfo TryGetDeviceByGuid(Guid guid);

        /// <summary>
        /// Called with no arguments, this passes a null type filter and false for both flags.
        /// </summary>
        DeviceInfo[] GetDevices(string deviceTypeFilter = default, bool includeDeleted = false, bool includeInactive = false);

        DeviceInfo AddDevice(NewDeviceInfo device);

        /// <summary>
        /// Names the device by its current string key rather than by Guid, unlike the delete and
        /// undelete calls below.
        /// </summary>
        void ChangeDeviceUid(string oldDeviceUid, string newDeviceUid);

        void DeleteDevice(Guid device);

        void UndeleteDevice(Guid device);
        #endregion

        #region HardwareSets
        HardwareSetInfo[] GetHardwareSets(bool includeDeleted = false, bool includeInactive = false);

        HardwareSetInfo TryGetHardwareSetByName(string name);

        HardwareSetInfo TryGetHardwareSetByUid(string hardwareSetUId);

        HardwareSetInfo AddHardwareSet(NewHardwareSetInfo hardwareSet);

        void UpdateHardwareSet(Guid hardwareSet, UpdateHardwareSetInfo hardwareSetInfo);

        void DeleteHardwareSet(Guid hardwareSet);

        void UndeleteHardwareSet(Guid hardwareSet);
        #endregion

        #region Hardware components
        HardwareComponentInfo[] GetHardwareComponents(bool includeDeleted = false, bool includeInactive = false);

        HardwareComponentInfo[] GetHardwareComponentsBySerialNumber(string serialNumber);

        HardwareComponentInfo TryGetHardwareComponentByName(string name);

        HardwareComponentInfo AddHardwareComponent(NewHardwareComponentInfo hardwareComponent);

        void UpdateHardwareComponent(Guid hardwareComponent, UpdateHardwareComponentInfo hardwareComponentInfo);

        void DeleteHardwareComponent(Guid hardwareComponent);

        void UndeleteHardwareComponent(Guid hardwareComponent);
        #endregion

        #region QualityChecks
        /// <summary>
        /// Typed as the base class, so reaching HardwareSet, Children or Parent needs a cast or one
        /// of the typed Get methods below.
        /// </summary>
        QualityCheckInfo[] GetQualityChecks(bool includeDeleted = false, bool includeInactive = false);

        QualityCheckInfo TryGetQualityCheckByGuid(Guid guid);

        AcceptanceQualityCheckInfo[] GetAcceptanceQualityChecks(bool includeDeleted = false, bool includeInactive = false);

        AcceptanceQualityCheckInfo TryGetAcceptanceQualityCheckByGuid(Guid guid);

        ConstancyQualityCheckInfo[] GetConstancyQualityChecks(bool includeDeleted = false, bool includeInactive = false);

        ConstancyQualityCheckInfo TryGetConstancyQualityCheckByGuid(Guid guid);

        /// <summary>
        /// Takes a device Guid, where the next method takes a hardware set Guid; both keep the same
        /// two flag defaults.
        /// </summary>
        AcceptanceQualityCheckInfo[] GetAcceptanceQualityChecksByDevice(Guid device, bool includeDeleted = false, bool includeInactive = false);

        AcceptanceQualityCheckInfo[] GetAcceptanceQualityChecksByHardwareSet(Guid hwSet, bool includeDeleted = false, bool includeInactive = false);

        AcceptanceQualityCheckInfo AddAcceptanceQualityCheck(NewAcceptanceQualityCheckInfo acceptanceQualityCheck);

        /// <summary>
        /// The request names its parent by Guid, which the caller takes from an acceptance check
        /// returned by AddAcceptanceQualityCheck or by a lookup.
        /// </summary>
        ConstancyQualityCheckInfo AddConstancyQualityCheck(NewConstancyQualityCheckInfo constancyQualityCheck);

        void DeleteQualityCheck(Guid qualityCheck);
        
        void UndeleteQualityCheck(Guid qualityCheck);

        /// <summary>
        /// The request carries only Standard, Comment, Description and Interval; creation date,
        /// media and links are not part of it.
        /// </summary>
        void UpdateQualityCheck(Guid qualityCheckGuid, QualityCheckUpdateRequest qualityCheckUpdateRequest);
        #endregion

        #region Associations
        void AssociateHardwareSetToComponent(Guid hardwareSet, Guid hardwareComponent);

        void RemoveHardwareSetToComponentAssociation(Guid hardwareSet, Guid hardwareComponent);

        void AssociateMediaToQualityCheck(Guid rootMedia, Guid qualityCheck);
        #endregion
    }
}
