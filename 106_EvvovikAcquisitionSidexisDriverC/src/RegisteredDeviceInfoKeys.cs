/*
 * Gathers the string keys for stored registered-device information: the device's IP address and
 * type, and the acquisition server's address, IP, host name, patient and service ports,
 * certificate thumbprint and scheme.
 */
namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public class RegisteredDeviceInfoKeys
    {
        /// <summary>
        /// These are const, so their strings are compiled into calling assemblies, and a changed
        /// value needs those callers rebuilt.
        /// </summary>
        public const string IP_ADDRESS_KEY = "IpAddress";
        public const string ACQUISTION_SERVER_ADDRESS_KEY = "AcquisitionServerAdress";
        public const string DEVICE_TYPE_KEY = "DeviceType";
        public const string ACQUISTION_SERVER_IP_KEY = "AcqSrvIp";
        public const string ACQUISTION_SERVER_HOST_NAME_KEY = "AcqSrvHostName";
        public const string ACQUISTION_SERVER_PATIENT_PORT_KEY = "AcqSrvPatientPort";
        public const string ACQUISTION_SERVER_SERVICE_PORT_KEY = "AcqSrvServicePort";
        public const string ACQUISTION_SERVER_CERTIFICATE_THUMBPRINT_KEY = "AcqSrvCrtThumb";
        public const string ACQUISTION_SERVER_SCHEME_KEY = "AcqSrvScheme";
    }
}
