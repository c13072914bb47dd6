/*
 * Fields accepted by UpdateHardwareSet: the string key, the name and the nullable type; the device
 * link set at creation is not among them.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateHardwareSetInfo
    {
        public UpdateHardwareSetInfo()
        {
        }

        public UpdateHardwareSetInfo(string hardwareSetUId, string name, int? hardwareSetType)
        {
            HardwareSetUId = hardwareSetUId;
            Name = name;
            HardwareSetType = hardwareSetType;
        }

        public string HardwareSetUId { get; set; }
        public string Name { get; set; }
        public int? HardwareSetType { get; set; }
    }
}
