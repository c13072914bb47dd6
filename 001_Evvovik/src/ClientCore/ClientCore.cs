/*
 * Two interfaces describe overlapping sets of operations on devices, sensors, profiles, users,
 * groups and roles, all addressed by Guid or by name. IDeviceServiceClient works asynchronously,
 * and every one of its Task-returning methods comes paired with an overload that also takes a
 * CancellationToken. IDeviceManager offers a synchronous variant: it returns arrays instead of
 * ICollection and replaces nullable filters with optional Booleans that default to false. The two
 * hold no shared state; what links them is the model types both use, such as App.Reports.Report,
 * DeviceGroups.DeviceGroup and Api.Models.DeviceRecord. The sets do not match one for one, since
 * each interface has operations the other lacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ClientCore
{
    /// <summary>
    /// Four synchronous members read and write a label and an enabled flag, and they have no token
    /// overloads, so only the Task-returning members can take a CancellationToken.
    /// </summary>
    public interface IDeviceServiceClient 
    {
        System.String GetLabel();
        void SetLabel(System.String label);
        System.Boolean IsEnabled();
        void SetEnabled(System.Boolean enabled);
        /// <summary>
        /// The two Guids have the same type, so swapping them compiles but names a different
        /// relation; the first is the parent (or, in MoveEntity, the entity being moved) and the
        /// second is the child or target.
        /// </summary>
        System.Threading.Tasks.Task LinkEntities(System.Guid parentId, System.Guid childId);
        System.Threading.Tasks.Task LinkEntities(System.Guid parentId, System.Guid childId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task UnlinkEntities(System.Guid parentId, System.Guid childId);
        System.Threading.Tasks.Task UnlinkEntities(System.Guid parentId, System.Guid childId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task MoveEntity(System.Guid entityId, System.Guid targetId);
        System.Threading.Tasks.Task MoveEntity(System.Guid entityId, System.Guid targetId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Both flags are nullable, so a caller may pass null instead of choosing true or false;
        /// IDeviceManager.ListDevices takes the same pair as plain Booleans that default to false.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<App.Reports.Report>> ListDevices(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<App.Reports.Report>> ListDevices(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// None of the twelve parameters has a default, so every call must supply all of them, even
        /// if only as null; named arguments keep the order straight, for example
        /// QueryMeasurements(deviceId: id, groupId: null, from: start, to: end, page: 1, pageSize:
        /// 50, limit: null, sortBy: null, sortDirection: null, userId: null, qualityCheck: null,
        /// includeDetails: false).
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QueryMeasurements(System.Nullable<System.Guid> deviceId, System.Nullable<System.Guid> groupId, System.Nullable<System.DateTimeOffset> from, System.Nullable<System.DateTimeOffset> to, System.Nullable<System.Int32> page, System.Nullable<System.Int32> pageSize, System.Nullable<System.Int32> limit, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortByField> sortBy, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection> sortDirection, System.Nullable<System.Guid> userId, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType> qualityCheck, System.Nullable<System.Boolean> includeDetails);
        /// <summary>
        /// The CancellationToken comes after the twelve query filters, as the thirteenth and last
        /// parameter.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QueryMeasurements(System.Nullable<System.Guid> deviceId, System.Nullable<System.Guid> groupId, System.Nullable<System.DateTimeOffset> from, System.Nullable<System.DateTimeOffset> to, System.Nullable<System.Int32> page, System.Nullable<System.Int32> pageSize, System.Nullable<System.Int32> limit, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortByField> sortBy, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection> sortDirection, System.Nullable<System.Guid> userId, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType> qualityCheck, System.Nullable<System.Boolean> includeDetails, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<App.Reports.Report> GetDevice(System.Guid deviceId);
        System.Threading.Tasks.Task<App.Reports.Report> GetDevice(System.Guid deviceId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The result has the same DeviceGroups.DeviceGroup type that GetSensor returns, so the
        /// value from registration can go through the same handling code as a lookup.
        /// </summary>
        System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> RegisterSensor(Messaging.MessageEnvelope envelope);
        System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> RegisterSensor(Messaging.MessageEnvelope envelope, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> GetSensor(System.Guid sensorId);
        System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> GetSensor(System.Guid sensorId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Like RegisterSensor, this creator returns the same type as its matching getter,
        /// GroupMembers.GroupMember as returned by GetProfile.
        /// </summary>
        System.Threading.Tasks.Task<GroupMembers.GroupMember> CreateProfile(RequestModels.InventoryItem item);
        System.Threading.Tasks.Task<GroupMembers.GroupMember> CreateProfile(RequestModels.InventoryItem item, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<GroupMembers.GroupMember> GetProfile(System.Guid profileId);
        System.Threading.Tasks.Task<GroupMembers.GroupMember> GetProfile(System.Guid profileId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task DeleteSensor(System.Guid sensorId);
        System.Threading.Tasks.Task DeleteSensor(System.Guid sensorId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task DeleteProfile(System.Guid profileId);
        System.Threading.Tasks.Task DeleteProfile(System.Guid profileId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The Task carries no value, so completion is the only thing the caller learns from this
        /// call.
        /// </summary>
        System.Threading.Tasks.Task SetSensorConfig(System.Guid sensorId, Configuration.Options2 options);
        System.Threading.Tasks.Task SetSensorConfig(System.Guid sensorId, Configuration.Options2 options, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The export hands back the whole result as one byte array, whereas ImportReport reads its
        /// content from a caller-supplied Stream; in both methods the id and the data type are
        /// nullable.
        /// </summary>
        System.Threading.Tasks.Task<System.Byte[]> ExportReport(System.Nullable<System.Guid> id, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> dataType);
        System.Threading.Tasks.Task<System.Byte[]> ExportReport(System.Nullable<System.Guid> id, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> dataType, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The signature does not say who disposes the content Stream.
        /// </summary>
        System.Threading.Tasks.Task ImportReport(System.Nullable<System.Guid> id, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> dataType, System.IO.Stream content);
        System.Threading.Tasks.Task ImportReport(System.Nullable<System.Guid> id, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> dataType, System.IO.Stream content, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// A user can be looked up by name with FindUser or by Guid with GetUser, and both return
        /// DeviceModels.DeviceInfo2, the same element type that SearchUsers collects.
        /// </summary>
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> FindUser(System.String name);
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> FindUser(System.String name, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> GetUser(System.Guid userId);
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> GetUser(System.Guid userId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>> SearchUsers(System.String query, System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>> SearchUsers(System.String query, System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// This takes and returns the same types as IDeviceManager.AddDevice:
        /// Locations.DeviceLocation in and DeviceModels.DeviceInfo2 out.
        /// </summary>
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> CreateUser(Locations.DeviceLocation location);
        System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> CreateUser(Locations.DeviceLocation location, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The second parameter is DeviceModels2.DeviceInfo2, a different namespace from the
        /// DeviceModels.DeviceInfo2 that the user lookups return, so check which of the two a call
        /// site actually holds.
        /// </summary>
        System.Threading.Tasks.Task AssignRole(System.String name, DeviceModels2.DeviceInfo2 info);
        System.Threading.Tasks.Task AssignRole(System.String name, DeviceModels2.DeviceInfo2 info, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task DeactivateUser(System.Guid userId);
        System.Threading.Tasks.Task DeactivateUser(System.Guid userId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task ActivateUser(System.Guid userId);
        System.Threading.Tasks.Task ActivateUser(System.Guid userId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The Task carries no value, unlike CreateGroupFromTemplate, which returns the new
        /// DeviceProfile; a caller that needs the created group has to fetch it afterwards, for
        /// example through GetGroupByName or SearchGroups.
        /// </summary>
        System.Threading.Tasks.Task CreateGroup(Wishlists.Wishlist wishlist);
        System.Threading.Tasks.Task CreateGroup(Wishlists.Wishlist wishlist, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> ListGroups(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> ListGroups(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The group is built from an App.Caching.PageCache argument, and the resulting
        /// DeviceProfile is returned.
        /// </summary>
        System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> CreateGroupFromTemplate(App.Caching.PageCache template);
        System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> CreateGroupFromTemplate(App.Caching.PageCache template, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> SearchGroups(System.String query);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> SearchGroups(System.String query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetGroupByName(System.String name);
        System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetGroupByName(System.String name, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Each call carries a single NameValuePair, so changing several values on one group takes
        /// one call per pair.
        /// </summary>
        System.Threading.Tasks.Task UpdateGroup(System.Guid groupId, NameValues.NameValuePair value);
        System.Threading.Tasks.Task UpdateGroup(System.Guid groupId, NameValues.NameValuePair value, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task DeleteGroup(System.Guid groupId);
        System.Threading.Tasks.Task DeleteGroup(System.Guid groupId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Only the group's Guid is passed, so the signature does not name the member who leaves.
        /// </summary>
        System.Threading.Tasks.Task LeaveGroup(System.Guid groupId);
        System.Threading.Tasks.Task LeaveGroup(System.Guid groupId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Api.Models.DeviceRecord>> ListRoles(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted);
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Api.Models.DeviceRecord>> ListRoles(System.Nullable<System.Boolean> includeInactive, System.Nullable<System.Boolean> includeDeleted, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The argument type is App.Devices.DeviceInfo2, the same type used by
        /// IDeviceManager.CreateRole and distinct from both other DeviceInfo2 types in this file.
        /// </summary>
        System.Threading.Tasks.Task<Api.Models.DeviceRecord> CreateRole(App.Devices.DeviceInfo2 info);
        System.Threading.Tasks.Task<Api.Models.DeviceRecord> CreateRole(App.Devices.DeviceInfo2 info, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Roles are updated with a Records.ItemRecord, the same parameter type as in
        /// IDeviceManager.UpdateRole.
        /// </summary>
        System.Threading.Tasks.Task UpdateRole(System.Guid roleId, Records.ItemRecord record);
        System.Threading.Tasks.Task UpdateRole(System.Guid roleId, Records.ItemRecord record, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task DeleteRole(System.Guid roleId);
        System.Threading.Tasks.Task DeleteRole(System.Guid roleId, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// IDeviceManager has no ResetRole; its role members instead include ActivateRole.
        /// </summary>
        System.Threading.Tasks.Task ResetRole(System.Guid roleId);
        System.Threading.Tasks.Task ResetRole(System.Guid roleId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(System.String name);
        System.Threading.Tasks.Task<Api.Models.DeviceRecord> GetRoleByName(System.String name, System.Threading.CancellationToken cancellationToken);
    }
}
namespace DeviceManagement.Services
{
    /// <summary>
    /// Calls here block and return their results directly, and list methods return arrays. Omitted
    /// flags are fixed at compile time, so ListRoles() is the same call as ListRoles(false, false),
    /// and ListRoles(includeDeleted: true) means ListRoles(false, true).
    /// </summary>
    public interface IDeviceManager 
    {
        DeviceModels.DeviceInfo2 GetUserByName(System.String userName);
        DeviceModels.DeviceInfo2 GetUserById(System.Guid userId);
        /// <summary>
        /// The filter defaults to null and both flags default to false, so ListUsers() is compiled
        /// as ListUsers(null, false, false).
        /// </summary>
        DeviceModels.DeviceInfo2[] ListUsers(System.String filter = null, System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        DeviceModels.DeviceInfo2 AddDevice(Locations.DeviceLocation location);
        /// <summary>
        /// This member identifies its target by user name, not by Guid as DeleteDevice and
        /// ResetDevice do, and it takes the password as a plain string.
        /// </summary>
        void ChangePassword(System.String userName, System.String password);
        void DeleteDevice(System.Guid deviceId);
        void ResetDevice(System.Guid deviceId);
        Api.Models.DeviceRecord[] ListRoles(System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        Api.Models.DeviceRecord GetRoleByName(System.String name);
        /// <summary>
        /// The signature is identical to GetRoleByName's (name in, DeviceRecord out), so the two
        /// can only be told apart by name here.
        /// </summary>
        Api.Models.DeviceRecord FindRole(System.String name);
        Api.Models.DeviceRecord CreateRole(App.Devices.DeviceInfo2 info);
        void UpdateRole(System.Guid roleId, Records.ItemRecord record);
        void DeleteRole(System.Guid roleId);
        void ActivateRole(System.Guid roleId);
        DeviceProfiles.DeviceProfile[] ListGroups(System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        DeviceProfiles.DeviceProfile[] SearchGroups(System.String query);
        DeviceProfiles.DeviceProfile GetGroupByName(System.String name);
        DeviceProfiles.DeviceProfile CreateGroupFromTemplate(App.Caching.PageCache template);
        void UpdateGroup(System.Guid groupId, NameValues.NameValuePair value);
        void DeleteGroup(System.Guid groupId);
        void LeaveGroup(System.Guid groupId);
        App.Reports.Report[] ListDevices(System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        App.Reports.Report GetDevice(System.Guid deviceId);
        /// <summary>
        /// Sensors can be listed at three scopes, all returning DeviceGroup arrays: ListSensors
        /// lists them all, ListDeviceSensors lists those under one device Guid, and ListSubSensors
        /// lists those under one sensor Guid. Every one of these also takes the same two optional
        /// flags.
        /// </summary>
        DeviceGroups.DeviceGroup[] ListSensors(System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        DeviceGroups.DeviceGroup GetSensor(System.Guid sensorId);
        GroupMembers.GroupMember[] ListProfiles(System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        GroupMembers.GroupMember GetProfile(System.Guid profileId);
        /// <summary>
        /// The first argument is required and has no default, while the two flags after it default
        /// to false.
        /// </summary>
        DeviceGroups.DeviceGroup[] ListDeviceSensors(System.Guid deviceId, System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        DeviceGroups.DeviceGroup[] ListSubSensors(System.Guid sensorId, System.Boolean includeInactive = false, System.Boolean includeDeleted = false);
        /// <summary>
        /// As in the client interface, registration takes a Messaging.MessageEnvelope and returns a
        /// DeviceGroup of the same type that GetSensor returns.
        /// </summary>
        DeviceGroups.DeviceGroup RegisterSensor(Messaging.MessageEnvelope envelope);
        GroupMembers.GroupMember CreateProfile(RequestModels.InventoryItem item);
        void DeleteProfile(System.Guid profileId);
        /// <summary>
        /// ResetProfile and ResetDevice both take only a Guid and return nothing, so no result is
        /// reported back to the caller.
        /// </summary>
        void ResetProfile(System.Guid profileId);
        void SetSensorConfig(System.Guid sensorId, Configuration.Options2 options);
        /// <summary>
        /// The argument order is the same as in the client interface: the parent or moving entity
        /// comes first, and the child or target second.
        /// </summary>
        void LinkEntities(System.Guid parentId, System.Guid childId);
        void UnlinkEntities(System.Guid parentId, System.Guid childId);
        void MoveEntity(System.Guid entityId, System.Guid targetId);
    }
}
