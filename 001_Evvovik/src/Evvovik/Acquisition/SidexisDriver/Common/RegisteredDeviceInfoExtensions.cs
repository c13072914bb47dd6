/*
 * Stores and reads device settings as key/value pairs in the UserDefinedInformation array. These
 * include the IP address, the device type, and the acquisition server's address, ports and scheme.
 * Setters write onto a DeviceRegistrationInfo through AddUserDefinedInfo, while getters read from
 * a RegisteredDeviceInfo. The typed getters throw KeyNotFoundException when a key is absent,
 * whereas GetUserDefinedInformationOrDefault returns null. Keys come from
 * RegisteredDeviceInfoKeys, and every value is stored as a string.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.Api.AppServices.Latest.Types.Device;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public static class RegisteredDeviceInfoExtensions
    {
        public static void SetIpAdress(this DeviceRegistrationInfo deviceRegistrationInfo, string ipAdress)
        {
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.IP_ADDRESS_KEY, ipAdress);
        }

        public static string GetIpAddress(this RegisteredDeviceInfo deviceInfo)
        {
            var userDefinedInformation = deviceInfo.UserDefinedInformation;

            // The null-conditional operator turns a null array into a null result, so a missing
            // array and a missing key both throw KeyNotFoundException. If the key occurs more than
            // once, the first entry wins, and that is the most recently added one.
            var informationEntry = userDefinedInformation?.FirstOrDefault(info => info.Key == RegisteredDeviceInfoKeys.IP_ADDRESS_KEY);
            if (informationEntry == null)
            {
                throw new KeyNotFoundException(RegisteredDeviceInfoKeys.IP_ADDRESS_KEY + "is missing in DeviceInfo");
            }

            return informationEntry.Value;
        }

        public static string GetAcquisitionServerIp(this RegisteredDeviceInfo deviceInfo)
        {
            var userDefinedInformation = deviceInfo.UserDefinedInformation;
            var informationEntry = userDefinedInformation?.FirstOrDefault(info => info.Key == RegisteredDeviceInfoKeys.ACQUISTION_SERVER_IP_KEY);
            if (informationEntry == null)
            {
                throw new KeyNotFoundException(RegisteredDeviceInfoKeys.ACQUISTION_SERVER_IP_KEY + "is missing in DeviceInfo");
            }

            return informationEntry.Value;
        }

        public static void SetDeviceType(this DeviceRegistrationInfo deviceRegistrationInfo, string deviceType)
        {
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.DEVICE_TYPE_KEY, deviceType);
        }

        public static void SetAcquisitionServerIp(this DeviceRegistrationInfo deviceRegistrationInfo, string ip)
        {
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.ACQUISTION_SERVER_IP_KEY, ip);
        }

        public static void SetAcquisitionServerHostName(this DeviceRegistrationInfo deviceRegistrationInfo, string hostName)
        {
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.ACQUISTION_SERVER_HOST_NAME_KEY, hostName);
        }

        public static void SetAcquisitionServerPatientPort(this DeviceRegistrationInfo deviceRegistrationInfo, int port)
        {
            // The port is stored as its decimal string, so 8080 becomes "8080".
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.ACQUISTION_SERVER_PATIENT_PORT_KEY, port.ToString());
        }

        public static void SetAcquisitionServerServicePort(this DeviceRegistrationInfo deviceRegistrationInfo, int port)
        {
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.ACQUISTION_SERVER_SERVICE_PORT_KEY, port.ToString());
        }

        public static void SetHttpsScheme(this DeviceRegistrationInfo deviceRegistrationInfo)
        {
            // This setter takes no value: the scheme written is always the literal "https".
            AddUserDefinedInfo(deviceRegistrationInfo, RegisteredDeviceInfoKeys.ACQUISTION_SERVER_SCHEME_KEY, "https");
        }

        public static string GetDeviceType(this RegisteredDeviceInfo deviceInfo)
        {
            var userDefinedInformation = deviceInfo.UserDefinedInformation;
            var informationEntry = userDefinedInformation?.FirstOrDefault(info => info.Key == RegisteredDeviceInfoKeys.DEVICE_TYPE_KEY);
            if (informationEntry == null)
            {
                throw new KeyNotFoundException(RegisteredDeviceInfoKeys.DEVICE_TYPE_KEY + "is missing in DeviceInfo");
            }

            return informationEntry.Value;
        }

        /// <summary>
        /// Builds a new array instead of appending in place, with the new pair first and the
        /// existing entries after it in their prior order. Nothing is replaced, so setting a key
        /// twice keeps both entries, and the getters' FirstOrDefault returns the newer value. For
        /// example, adding B to [A] gives [B, A].
        /// </summary>
        public static void AddUserDefinedInfo(DeviceRegistrationInfo deviceRegistrationInfo, string key, string value)
        {
            var userDefinedInformations = new List<UserDefinedInformation>();
            UserDefinedInformation item = new UserDefinedInformation()
            {
                Key = key,
                Value = value
            };

            userDefinedInformations.Add(item);

            // A null array counts as empty, so the first call produces a one-element array.
            if (deviceRegistrationInfo.UserDefinedInformation != null)
            {
                userDefinedInformations.AddRange(deviceRegistrationInfo.UserDefinedInformation);
            }

            deviceRegistrationInfo.UserDefinedInformation = userDefinedInformations.ToArray();
        }

        public static string GetUserDefinedInformationOrDefault(this RegisteredDeviceInfo deviceInfo, string key)
        {
            // Unlike the typed getters, a missing array or key returns null here instead of
            // throwing.
            if (deviceInfo.UserDefinedInformation == null)
            {
                return null;
            }

            var informationEntry = deviceInfo.UserDefinedInformation.FirstOrDefault(info => info.Key == key);
            if (informationEntry == null)
            {
                return null;
            }

            return informationEntry.Value;
        }
    }
}
