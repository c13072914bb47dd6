/*
 * Input for creating a device: UID, type, name and location. It has no Guid, unlike DeviceInfo.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class NewDeviceInfo
    {
        /// <summary>
        /// Leaves every property null.
        /// </summary>
        public NewDeviceInfo()
        {
            
        }

        public NewDeviceInfo(string deviceUid, string deviceType, string name, string location)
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
