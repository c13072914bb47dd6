/*
 * Update input for a hardware set's UId, name and optional type. Unlike NewHardwareSetInfo, it has
 * no device Guid.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateHardwareSetInfo
    {
        public UpdateHardwareSetInfo()
        {
        }

        public UpdateHardwareSetInfo(string hardwareSetUId, string name, HardwareSetType? hardwareSetType)
        {
            HardwareSetUId = hardwareSetUId;
            Name = name;
            HardwareSetType = hardwareSetType;
        }

        public string HardwareSetUId { get; set; }

        public string Name { get; set; }

        public HardwareSetType? HardwareSetType { get; set; }
    }
}
