/*
 * Holds new device values. DeviceUid and DeviceType are fixed by the constructor, while Name and
 * Location can still change afterwards.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class UpdateDeviceInfo
    {
        public UpdateDeviceInfo(string deviceUid, string deviceType, string name, string location)
        {
            DeviceUid = deviceUid;
            DeviceType = deviceType;
            Name = name;
            Location = location;
        }

        public string DeviceUid { get; private set; }
        public string DeviceType { get; private set; }
        public string Name { get; set; }
        public string Location { get; set; }
    }
}
