/*
 * Input for AddHardwareComponent with name, serial number and component type; the Guid, state
 * flags and set links appear only on the returned HardwareComponentInfo.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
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
