/*
 * A key/value pair. The device types look up their DeviceType entry by Key.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
{
    public class UserDefinedInformation
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
