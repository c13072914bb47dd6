/*
 * Gives ApiClient3 convenience overloads that take the same arguments as their counterparts minus
 * the cancellation token. Each one forwards to the overload with the matching name plus a
 * CancellationToken, passing CancellationToken.None. Each returns that overload's task directly
 * rather than awaiting it. The methods share no state and need no call order. The using directive
 * lets CancellationToken appear unqualified, while other framework types are reached through the
 * System alias.
 */
using System.Threading;

namespace ApiClients
{
    using System = global::System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> GetUser(System.Guid deviceGuid)
        {
            // CancellationToken.None can never be cancelled, so a caller that needs to abandon the
            // request must call the token-taking overload directly.
            return GetUser(deviceGuid, CancellationToken.None);
        }

        /// <summary>
        /// The nullable flags are forwarded exactly as given, so a null argument stays null here
        /// rather than being turned into false or true.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>> SearchUsers(string deviceTypeFilter, bool? includeDeleted, bool? includeInactive)
        {
            return SearchUsers(deviceTypeFilter, includeDeleted, includeInactive, CancellationToken.None);
        }

        /// <summary>
        /// No argument is checked here; a null device goes straight through to the token-taking
        /// overload.
        /// </summary>
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> CreateUser(Locations.DeviceLocation device)
        {
            return CreateUser(device, CancellationToken.None);
        }

        /// <summary>
        /// Returns a plain Task, so callers get only completion or failure and no result value.
        /// </summary>
        public System.Threading.Tasks.Task AssignRole(string deviceUid, DeviceModels2.DeviceInfo2 updateDeviceInfo)
        {
            return AssignRole(deviceUid, updateDeviceInfo, CancellationToken.None);
        }

        public System.Threading.Tasks.Task DeactivateUser(System.Guid deviceGuid)
        {
            return DeactivateUser(deviceGuid, CancellationToken.None);
        }

        public System.Threading.Tasks.Task ActivateUser(System.Guid deviceGuid)
        {
            return ActivateUser(deviceGuid, CancellationToken.None);
        }

        public System.Threading.Tasks.Task CreateGroup(Wishlists.Wishlist updateDeviceInfo)
        {
            return CreateGroup(updateDeviceInfo, CancellationToken.None);
        }

        /// <summary>
        /// As with SearchUsers, null flags are passed through untouched for the overload to
        /// interpret.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> ListGroups(bool? includeDeleted, bool? includeInactive)
        {
            return ListGroups(includeDeleted, includeInactive, CancellationToken.None);
        }

        public System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> CreateGroupFromTemplate(App.Caching.PageCache hardwareComponent)
        {
            return CreateGroupFromTemplate(hardwareComponent, CancellationToken.None);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> SearchGroups(string serialNumber)
        {
            return SearchGroups(serialNumber, CancellationToken.None);
        }

        /// <summary>
        /// The name is forwarded unchanged, with no trimming or null check in this wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetGroupByName(string name)
        {
            return GetGroupByName(name, CancellationToken.None);
        }

        public System.Threading.Tasks.Task UpdateGroup(System.Guid hardwareComponent, NameValues.NameValuePair hardwareComponentInfo)
        {
            return UpdateGroup(hardwareComponent, hardwareComponentInfo, CancellationToken.None);
        }

        public System.Threading.Tasks.Task DeleteGroup(System.Guid hardwareComponent)
        {
            return DeleteGroup(hardwareComponent, CancellationToken.None);
        }

        public System.Threading.Tasks.Task LeaveGroup(System.Guid hardwareComponent)
        {
            return LeaveGroup(hardwareComponent, CancellationToken.None);
        }

        /// <summary>
        /// Same null handling of includeDeleted and includeInactive as ListGroups.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Api.Models.DeviceRecord>> ListRoles(bool? includeDeleted, bool? includeInactive)
        {
            return ListRoles(includeDeleted, includeInactive, CancellationToken.None);
        }

        public System.Threading.Tasks.Task<Api.Models.DeviceRecord> CreateRole(App.Devices.DeviceInfo2 hardwareSet)
        {
            return CreateRole(hardwareSet, CancellationToken.None);
        }

        /// <summary>
        /// Like every wrapper here, this one cannot be cancelled.
        /// </summary>
        public System.Threading.Tasks.Task UpdateRole(System.Guid hardwareSetGuid, Records.ItemRecord hardwareSetInfo)
        {
            return UpdateRole(hardwareSetGuid, hardwareSetInfo, CancellationToken.None);
        }
    }
}
