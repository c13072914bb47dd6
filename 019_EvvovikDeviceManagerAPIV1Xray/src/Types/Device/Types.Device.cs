/*
 * Stores a device's type as a "DeviceType" entry in its user-defined key/value list, read from
 * registered device info and written to registration info.
 */
using System.Linq;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
{
    public static class DeviceExtensions
    {
        private static readonly string DeviceTypeKey = "DeviceType";

        public static string GetDeviceType(this RegisteredDeviceInfo deviceInfo)
        {
            return deviceInfo.UserDefinedInformations.FirstOrDefault(i => i.Key == DeviceTypeKey)?.Value;
        }
        
        public static void SetDeviceType(this DeviceRegistrationInfo deviceInfo, string deviceType)
        {
            // Removing first keeps at most one DeviceType entry, so GetDeviceType's first-match
            // lookup returns the value set last.
            deviceInfo.UserDefinedInformations.RemoveAll(i => i.Key == DeviceTypeKey);
            deviceInfo.UserDefinedInformations.Add(new UserDefinedInformation { Key = DeviceTypeKey, Value = deviceType });
        }
    }
}
