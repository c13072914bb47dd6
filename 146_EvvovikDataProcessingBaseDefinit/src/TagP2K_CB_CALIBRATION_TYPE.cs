/*
 * Numbers calibration data types: 1 to 5 for the plain kinds and 0x15 upward for the 3D kinds,
 * with LAST closing the range.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum TagP2K_CB_CALIBRATION_TYPE
    {
        P2K_CALIBRATION_IRIS = 1,
        P2K_CALIBRATION_DISTORSION = 2,
        P2K_CALIBRATION_SHADING = 3,
        P2K_CALIBRATION_GEOMETRIC = 4,
        P2K_CALIBRATION_SENSOR = 5,
        P2K_CALIBRATION_3D_BLEMISHMAP = 0x15,
        P2K_CALIBRATION_3D_SHADING = 0x16,
        P2K_CALIBRATION_3D_GEO_1 = 0x17,
        P2K_CALIBRATION_3D_GEO_2 = 0x18,
        P2K_CALIBRATION_3D_GEO_3 = 0x19,
        P2K_CALIBRATION_3D_GEO_4 = 0x1a,
        P2K_CALIBRATION_3D_GEO_5 = 0x1b,
        P2K_CALIBRATION_3D_GEO_6 = 0x1c,
        P2K_CALIBRATION_3D_GEO_7 = 0x1d,
        /// <summary>
        /// Decimal 30 is 0x1E and 40 is 0x28, so GEO_1 to GEO_15 run contiguously from 0x17 to
        /// 0x25.
        /// </summary>
        P2K_CALIBRATION_3D_GEO_8 = 30,
        P2K_CALIBRATION_3D_GEO_9 = 0x1f,
        P2K_CALIBRATION_3D_GEO_10 = 0x20,
        P2K_CALIBRATION_3D_GEO_11 = 0x21,
        P2K_CALIBRATION_3D_GEO_12 = 0x22,
        P2K_CALIBRATION_3D_GEO_13 = 0x23,
        P2K_CALIBRATION_3D_GEO_14 = 0x24,
        P2K_CALIBRATION_3D_GEO_15 = 0x25,
        P2K_CALIBRATION_3D_SENSOR = 0x26,
        /// <summary>
        /// SENSOR 0x26 and DIAPHRAGM 0x27 sit between GEO_15 and GEO_16, splitting the GEO
        /// sequence.
        /// </summary>
        P2K_CALIBRATION_3D_DIAPHRAGM = 0x27,
        P2K_CALIBRATION_3D_GEO_16 = 40,
        P2K_CALIBRATION_3D_GEO_17 = 0x29,
        P2K_CALIBRATION_3D_GEO_18 = 0x2a,
        P2K_CALIBRATION_3D_GEO_19 = 0x2b,
        P2K_CALIBRATION_3D_GEO_20 = 0x2c,
        P2K_CALIBRATION_3D_SHADING_2 = 0x2d,
        P2K_CALIBRATION_3D_SHADING_3 = 0x2e,
        P2K_CALIBRATION_3D_SHADING_4 = 0x2f,
        /// <summary>
        /// LAST is 0x30, one past SHADING_4 at 0x2F, so it bounds the numbered types.
        /// </summary>
        P2K_CALIBRATION_LAST = 0x30
    }
}
