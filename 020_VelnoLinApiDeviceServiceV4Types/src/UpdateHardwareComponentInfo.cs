/*
 * Fields accepted by UpdateHardwareComponent: only name and serial number, so the component type
 * set at creation is not part of an update.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateHardwareComponentInfo
    {
        public UpdateHardwareComponentInfo()
        {

        }

        public UpdateHardwareComponentInfo(string name, string serialNumber)
        {
            Name = name;
            SerialNumber = serialNumber;
        }

        public string Name { get; set; }
        public string SerialNumber { get; set; }
    }
}
