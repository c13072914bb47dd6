/*
 * Input for updating a device's UID, type, name and location. It carries no device Guid.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class UpdateDeviceInfo
    {
        /// <summary>
        /// Leaves every property null.
        /// </summary>
        public UpdateDeviceInfo()
        {
            
        }

        public UpdateDeviceInfo(string deviceUid, string deviceType, string name, string location)
        {
            DeviceUid = deviceUid;
            DeviceType = deviceType;
            Name = name;
            Location = location;
        }

        public string DeviceUid { get; set; }

        public string DeviceType { get; set; }

        public string Name { get; set; }

        public string Location { get; set; }
    }
}
