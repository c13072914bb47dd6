/*
 * Update input holding only name and serial number, so a component's type cannot be changed
 * through it.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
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
