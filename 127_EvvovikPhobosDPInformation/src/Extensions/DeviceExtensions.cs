using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Phobos.DPInformation.Extensions
{
    /// <summary>
    /// Picks the device's sensor technology per modality from its technology list, by the
    /// numeric ranges of DEVICE_TECHNOLOGY_DESCRIPTION (pan incl. dual pan 0x00-0xFF, 3D
    /// 0x100-0x1FF, ceph 0x200-0x2FF). The first match wins; none gives P2K_DEVICE_TECHNOLOGY_NONE.
    /// </summary>
    public static class DeviceExtensions
    {
        public static DEVICE_TECHNOLOGY_DESCRIPTION GetSensorTechnologyPan(this Device device) =>
            FirstInRange(device, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FIRST, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_LAST);

        public static DEVICE_TECHNOLOGY_DESCRIPTION GetSensorTechnology3D(this Device device) =>
            FirstInRange(device, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_FIRST, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_LAST);

        public static DEVICE_TECHNOLOGY_DESCRIPTION GetSensorTechnologyCeph(this Device device) =>
            FirstInRange(device, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_TECHNOLOGY_FIRST, DEVICE_TECHNOLOGY_DESCRIPTION.P2K_CEPH_TECHNOLOGY_LAST);

        private static DEVICE_TECHNOLOGY_DESCRIPTION FirstInRange(Device device, DEVICE_TECHNOLOGY_DESCRIPTION first, DEVICE_TECHNOLOGY_DESCRIPTION last)
        {
            if (device.DeviceCaps.TechnologyList != null)
            {
                foreach (DeviceTechnology deviceTechnology in device.DeviceCaps.TechnologyList)
                {
                    if (deviceTechnology.TechnologyDesc >= first && deviceTechnology.TechnologyDesc <= last)
                    {
                        return deviceTechnology.TechnologyDesc;
                    }
                }
            }

            return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_DEVICE_TECHNOLOGY_NONE;
        }
    }
}
