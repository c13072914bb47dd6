/*
 * Input for creating a hardware component by name, serial number and type. It has no Guid or
 * active and deleted flags, unlike HardwareComponentInfo.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class NewHardwareComponentInfo
    {
        public NewHardwareComponentInfo()
        {
        }

        public NewHardwareComponentInfo(string name, string serialNumber, string componentType)
        {
            Name = name;
            SerialNumber = serialNumber;
            ComponentType = componentType;
        }

        public string Name { get; set; }

        public string SerialNumber { get; set; }

        public string ComponentType { get; set; }
    }
}
