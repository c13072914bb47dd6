/*
 * Numeric codes for calibration sub-types, grouped in blocks by kind: shading 10 to 29, dark and
 * raw data from 30, blemish 40 to 45, diaphragm 60 to 65, geometry by sensor size in hundreds,
 * file sink kinds from 600, adjustment kinds from 1010, and experimental geometry near 65000. Many
 * members take implicit values, so each member's number depends on its position in the list.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum CALIB_SUB_TYPE
    {
        /* NEVER change values!!!! */
        SHADING_FIRST = 10,
        /// <summary>
        /// Implicit values count up from SHADING_FIRST: B1x1 is 11, the 5x5 group is 15 to 18, the
        /// 8x8 group 19 to 22 and the 11x10 group 23 to 26.
        /// </summary>
        SHADING_B1x1,
        SHADING_B2x2,
        SHADING_B4x4,
        SHADING_B8x8,

        SHADING_5x5_B1x1,
        SHADING_5x5_B2x2,
        SHADING_5x5_B4x4,
        SHADING_5x5_B8x8,

        SHADING_8x8_B1x1,
        SHADING_8x8_B2x2,
        SHADING_8x8_B4x4,
        SHADING_8x8_B8x8,

        SHADING_11x10_B1x1,
        SHADING_11x10_B2x2,
        SHADING_11x10_B4x4,
        SHADING_11x10_B8x8,

        SHADING_1CU_B2x2,
        SHADING_05CU_B2x2,

        /// <summary>
        /// Lands on 29 after the two CU entries at 27 and 28; one more member above it would push
        /// SHADING_LAST to 30, the value of DARKCURRENT.
        /// </summary>
        SHADING_LAST,

        DARKCURRENT = 30,
        RAW1 = 31,
        RAW2 = 32,
        SENSOR_CHARACTERISTIC_DATA = 33,
        LSQG_CALIB_FILES = 34,
        CS_TILE_MAP = 35,
        /* shading kinds of the shading corrector (the SHADING range above is full) */
        CSt1x1x1 = 37,
        CSt3x3x0 = 38,
        CSt3x3x1 = 39,

        BLEMISH_FIRST = 40,
        BLEMISH_B1x1,
        BLEMISH_B2x2,
        BLEMISH_B4x4,
        BLEMISH_B8x8,
        /// <summary>
        /// Is 45, following the four blemish binnings at 41 to 44.
        /// </summary>
        BLEMISH_LAST,
        BLEMISHMAP = 46,
        DEFECTIVE_PIXEL_MAP = 47,
        DCS_BLEMISH = 48,
        FACTORY_CALIB_DCS_BLEMISH = 49,

        SENSOR = 50,
        SENSOR_ORIENTATION = 51,
        BST = 52,
        MAX_INFLUENCE = 53,
        FPD_CALIB_SUB_TYPE_DEFAULT = 54,
        PROD_CALIB_PATCH_FILE = 55,
        CBW_AVG_I_OPT = 56,
        SUB_41_RAW = 57,
        SUB_80_RAW = 58,
        CATEGORY_NOT_DEFINED = 59,
        DIAPHRAGM_FIRST = 60,
        /// <summary>
        /// DIAPHRAGM is 61 and DIAPHRAGM_LAST is 65.
        /// </summary>
        DIAPHRAGM,
        DIAPHRAGM_5x5,
        DIAPHRAGM_8x8,
        DIAPHRAGM_11x10,
        DIAPHRAGM_LAST,

        NVRAM = 70,
        FACTORY = 75,
        VENDOR_CALIB = 80,
        BB_P13C = 84,
        BB_P14HC = 85,
        BB_P15C = 86,
        BB_P16C = 87,
        BB_P17 = 88,
        SPECTRUM_P14_HC = 89,
        SPECTRUM_P15_C = 90,
        SPECTRUM_P16 = 91,
        SPECTRUM_P17 = 92,
        CATEGORY_NOT_DEFINED_INT = 93,
        AJAT_PROP = 94,
        CALIB_DEVICE_MODEL_GUESSED = 95,
        OSP_RAW = 96,
        SENSOR_DATA = 97,

        /* Gemometry CALIBS '100' */
        GEOMETRY_FIRST = 100,
        GEOMETRY_5x5_MOLAR_RIGHT = 101,
        /// <summary>
        /// Counts on from 101, so the 5x5 geometry group covers 101 to 105, and the 8x8 group
        /// starts fresh at 200.
        /// </summary>
        GEOMETRY_5x5_PREMOLAR_RIGHT,
        GEOMETRY_5x5_FRONT,
        GEOMETRY_5x5_PREMOLAR_LEFT,
        GEOMETRY_5x5_MOLAR_LEFT,

        GEOMETRY_8x8_MOLAR_RIGHT = 200,
        GEOMETRY_8x8_PREMOLAR_RIGHT,
        GEOMETRY_8x8_FRONT,
        GEOMETRY_8x8_PREMOLAR_LEFT,
        GEOMETRY_8x8_MOLAR_LEFT,

        GEOMETRY_11x10_MOLAR_RIGHT = 300,
        GEOMETRY_11x10_FRONT,
        GEOMETRY_11x10_MOLAR_LEFT,
        GEOMETRY_11x10_CENTER,

        GEOMETRY_17x13_CENTER = 400,

        GEOMETRY_P14 = 500,
        GEOMETRY_P15,
        GEOMETRY_P15C,
        GEOMETRY_P16,
        GEOMETRY_P17,
        /* calibration file sink kinds: shading DARK_P1 to XRAY_FiltPost_p2, blemish BLMISH_XRAY to
           BLEMISH_MAP_CLASS2 (ranges the sink tests) */
        CALIB_SUB_TYPE_DARK_P1 = 600,
        CALIB_SUB_TYPE_XRAY_Filt0_p1 = 601,
        CALIB_SUB_TYPE_XRAY_Filt0_p2 = 602,
        CALIB_SUB_TYPE_XRAY_FiltPost_p2 = 603,
        CALIB_SUB_TYPE_BLMISH_XRAY = 604,
        CALIB_SUB_TYPE_BLEMISH_MAP_CLASS1 = 605,
        CALIB_SUB_TYPE_BLEMISH_MAP_CLASS2 = 606,
        CALIB_SUB_TYPE_MAP_ONLINE = 611,

        /* ADJUST CALIBS '1000' */
        ADJUST_SENSOR = 1010,
        ADJUST_DIAPHRAGM = 1020,
        /// <summary>
        /// PRIMARY and SECONDARY take 1021 and 1022 implicitly, one above ADJUST_DIAPHRAGM.
        /// </summary>
        ADJUST_DIAPHRAGM_PRIMARY,
        ADJUST_DIAPHRAGM_SECONDARY,
        ADJUST_SYMMETRY = 1030,
        ADJUST_MAIN_BEAM = 1040,
        ADJUST_EAR_PLUG = 1050,
        ADJUST_QUICK_SHOT = 1060,
        ADJUST_ROTARY_FIXPOINT = 1070,

        /* EXPERIMENTAL */
        GEOMETRY_EXPERIMENTAL = 65000,
        /// <summary>
        /// As a numeric range, GEOMETRY_FIRST (100) to GEOMETRY_LAST (65100) also spans the sink
        /// kinds from 600 and the ADJUST kinds from 1010.
        /// </summary>
        GEOMETRY_LAST = 65100,
        CALIB_TYPE_UNKNOWN = 65101
    }
}
