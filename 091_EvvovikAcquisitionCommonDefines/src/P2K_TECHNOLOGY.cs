/*
 * Sensor technology kinds; NONE is zero and LAST, at six, follows five technology entries.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_TECHNOLOGY {
	P2K_TECHNOLOGY_NONE = 0,
	P2K_TECHNOLOGY_PAN_AJAT_TYPE1,
	P2K_TECHNOLOGY_PAN_FP_HAMAMATSU_TYPE1,
	P2K_TECHNOLOGY_3D_FP_HAMAMATSU_TYPE1,
	P2K_TECHNOLOGY_CEPH_L_TDI_SHIFT_SENSOR,
	P2K_TECHNOLOGY_CEPH_R_TDI_SHIFT_SENSOR,
	P2K_TECHNOLOGY_LAST
}
}
