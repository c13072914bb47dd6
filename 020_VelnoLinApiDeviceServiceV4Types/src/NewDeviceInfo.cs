/*
 * Input for AddDevice, holding the string key, type, name and location. Unlike DeviceInfo it has
 * no Guid or state flags, and every property can be set after the empty constructor.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class NewDeviceInfo
    {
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
