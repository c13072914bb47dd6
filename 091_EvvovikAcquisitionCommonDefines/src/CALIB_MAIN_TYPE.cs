namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Values must stay fixed. Values 0 to 0x20 are calibration kinds, 1000 opens the adjustment range
    /// at 1001 to 1004, and UNKNOWN is 1005.
    /// </summary>
    public enum CALIB_MAIN_TYPE
    {
        /* ORDER also in PMC5 !! */
        /* NEVER change values in this types!!!! */

        /* Xchange mode */
        CALIB_2D_FP= 0x00,        /* 2D panoramic flat panel. */
        CALIB_2D_DCS= 0x01,        /* 2D panoramic line sensor */
        CALIB_3D= 0x02,        /* 3D */
        CALIB_2D_PCS= 0x03,        /* 2D panoramic line sensor */

        /* SIDEXIS 4 mode */
        CALIB_2D_HPCS_PAN = 0x04,        /* 2D panoramic line sensor from PCS */
        CALIB_2D_HPCS_CEPH = 0x05,       /* 2D cepahlometric line sensor from PCS */

        /* calibration kinds named by the plugins */
        OFFSET = 0x06,
        SINGLE_PCD = 0x07,
        CMtShading = 0x08,
        CMtGeometry = 0x09,
        CMtMetal = 0x0A,
        NUC = 0x0B,
        CALIBRATION = 0x0C,
        SHADING = 0x0D,
        FPD_CALIB_TYPE_CURVES = 0x0E,
        FPD_CALIB_TYPE_NONE_CURVES = 0x0F,
        CALIB_DARK_MAIN = 0x10,
        CALIB_XRAY_MAIN_2D = 0x11,
        CALIB_XRAY_MAIN_3D = 0x12,
        CALIB_XRAY_SUB = 0x13,
        CALIB_SPOTCHECK_MAIN = 0x14,
        DEV_INFO_CALIB = 0x15,
        CM_GEN = 0x16,
        SLIPRING = 0x17,
        LATERAL = 0x19,
        CALIB_PAN_BW_PRE = 0x1A,
        CALIB_PAN_CEPH_UNI = 0x1B,
        CALIB_PAN_SENS = 0x1C,
        CALIB_TYPE_XRAY = 0x1D,
        CALIB_TYPE_USER_DATA = 0x1E,
        CALIB_PANORAMIC_IMG2D = 0x1F,
        GEOMETRY_PRIMARY = 0x20,

        CALIB_ADJUST_FIRST= 0x3E8,       /* 1000 *//* Range for adjustment calibration */
        CALIB_ADJUST_2D_PAN= 0x3E9,      /* 1001 */
        CALIB_ADJUST_2D_PANFP= 0x3EA,    /* 1002 */
        CALIB_ADJUST_2D_CEPH= 0x3EB,     /* 1003 */
        CALIB_ADJUST_3D= 0x3EC,          /* 1004 */
        CALIB_MAIN_TYPE_UNKNOWN= 0x3ED
    }
}
