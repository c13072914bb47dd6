namespace DeviceApi
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <param name="deviceUid"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> FindUser(string deviceUid)
        {
            return FindUser(deviceUid, System.Threading.CancellationToken.None);
        }

        /// <param name="deviceGuid"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> GetUser(System.Guid deviceGuid)
        {
            return GetUser(deviceGuid, System.Threading.CancellationToken.None);
        }

        /// <param name="deviceTypeFilter"></param>
        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>> SearchUsers(string deviceTypeFilter, System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive)
        {
            return SearchUsers(deviceTypeFilter, includeDeleted, includeInactive, System.Threading.CancellationToken.None);
        }

        /// <param name="device"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> CreateUser(Locations.DeviceLocation device)
        {
            return CreateUser(device, System.Threading.CancellationToken.None);
        }

        /// <param name="deviceUid"></param>
        /// <param name="updateDeviceInfo"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task AssignRole(string deviceUid, DeviceModels2.DeviceInfo2 updateDeviceInfo)
        {
            return AssignRole(deviceUid, updateDeviceInfo, System.Threading.CancellationToken.None);
        }

        /// <param name="deviceGuid"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task DeactivateUser(System.Guid deviceGuid)
        {
            return DeactivateUser(deviceGuid, System.Threading.CancellationToken.None);
        }

        /// <param name="deviceGuid"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task ActivateUser(System.Guid deviceGuid)
        {
            return ActivateUser(deviceGuid, System.Threading.CancellationToken.None);
        }

        /// <param name="updateDeviceInfo"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task CreateGroup(Wishlists.Wishlist updateDeviceInfo)
        {
            return CreateGroup(updateDeviceInfo, System.Threading.CancellationToken.None);
        }

        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> ListGroups(System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive)
        {
            return ListGroups(includeDeleted, includeInactive, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareComponent"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> CreateGroupFromTemplate(App.Caching.PageCache hardwareComponent)
        {
            return CreateGroupFromTemplate(hardwareComponent, System.Threading.CancellationToken.None);
        }

        /// <param name="serialNumber"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> SearchGroups(string serialNumber)
        {
            return SearchGroups(serialNumber, System.Threading.CancellationToken.None);
        }

        /// <param name="name"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetGroupByName(string name)
        {
            return GetGroupByName(name, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareComponent"></param>
        /// <param name="hardwareComponentInfo"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task UpdateGroup(System.Guid hardwareComponent, NameValues.NameValuePair hardwareComponentInfo)
        {
            return UpdateGroup(hardwareComponent, hardwareComponentInfo, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareComponent"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task DeleteGroup(System.Guid hardwareComponent)
        {
            return DeleteGroup(hardwareComponent, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareComponent"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task LeaveGroup(System.Guid hardwareComponent)
        {
            return LeaveGroup(hardwareComponent, System.Threading.CancellationToken.None);
        }

        /// <param name="includeDeleted"></param>
        /// <param name="includeInactive"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Api.Models.DeviceRecord>> ListRoles(System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive)
        {
            return ListRoles(includeDeleted, includeInactive, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareSet"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task<Api.Models.DeviceRecord> CreateRole(App.Devices.DeviceInfo2 hardwareSet)
        {
            return CreateRole(hardwareSet, System.Threading.CancellationToken.None);
        }

        /// <param name="hardwareComponent"></param>
        /// <param name="hardwareComponentInfo"></param>
        /// <returns>OK</returns>
        public System.Threading.Tasks.Task UpdateRole(System.Guid hardwareComponent, Records.ItemRecord hardwareComponentInfo)
        {
            return UpdateRole(hardwareComponent, hardwareComponentInfo, System.Threading.CancellationToken.None);
        }
    }
}
