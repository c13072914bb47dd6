/*
 * Device appearance codes held as long: NONE is 0, 1 to 3 combine pan with 3D, and 4 to 6 are pan
 * only, each with ceph-left or ceph-right variants.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DEVICE_APPEARANCE_DESCRIPTION : long
    {
        P2K_DEVICE_APPEARANCE_NONE      = 0x000,
        P2K_DEVICE_APPEARANCE_PAN_3D    = 0x01,
        P2K_DEVICE_APPEARANCE_PAN_3D_CEPH_L = 0x02,
        P2K_DEVICE_APPEARANCE_PAN_3D_CEPH_R = 0x03,
        P2K_DEVICE_APPEARANCE_PAN   = 0x04,
        P2K_DEVICE_APPEARANCE_PAN_CEPH_L   = 0x05,
        P2K_DEVICE_APPEARANCE_PAN_CEPH_R    = 0x06,
    }
}
