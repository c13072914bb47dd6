namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Backed by long; NULL is 0, so a default value means no sensor.
    /// </summary>
    public enum P2K_SENSOR_TYPE : long {
	P2K_SENSOR_NULL,
	P2K_SENSOR_PAN,
	P2K_SENSOR_PAN_CEPH,
	P2K_SENSOR_PAN_CEPH_TSA,
	P2K_SENSOR_PAN_TSA,
	P2K_SENSOR_TSA,
	P2K_SENSOR_CB_BV_THALES,
	P2K_SENSOR_CB_BV_SIEMENS,
	P2K_SENSOR_CB_BV_FLATPANEL,
	P2K_SENSOR_XG_FP_HAMAMATSU,
	P2K_SENSOR_CB_BV_SIEMENS_II,
	P2K_SENSOR_EO_FP_HAMAMATSU,
	P2K_SENSOR_EO_FF_AJATSNAP150,
	P2K_SENSOR_EO_FF_SIRONAPCS,
	/// <summary>
	/// Values run on implicitly. New types go just before LAST so existing numbers keep their
	/// meaning.
	/// </summary>
	P2K_SENSOR_EVVOVIK_CTSP,
	P2K_SENSOR_EVVOVIK_CTSC,
	P2K_SENSOR_EO_FP_HAMAMATSU_LFOV,
	P2K_SENSOR_EO_FP_HAMAMATSU_V1,
	P2K_SENSOR_EO_HPCS_PAN,
	P2K_SENSOR_EO_HPCS_CEPH,
	P2K_SENSOR_EO_GENERIC_3D,
	/// <summary>
	/// LAST is 21 and counts the members before it.
	/// </summary>
	P2K_SENSOR_TYPE_LAST
}
}
