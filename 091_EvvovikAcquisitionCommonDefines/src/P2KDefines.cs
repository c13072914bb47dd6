/*
 * Device-level definitions kept as plain enums, none of them marked Serializable. Several follow a
 * range pattern: a FIRST member aliases the first real value, and a LAST member sits one past the
 * final one, giving a half-open range. Other enums use one bit per member. The EO control
 * attribute, control id and service id enums carry explicit numbers whose higher digits group
 * related members.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Members are numbered implicitly: INVALID is 0, the eighteen adjust functions are 1 to 18,
    /// and LAST is 19. Inserting a member mid-list renumbers every later one, LAST included.
    /// </summary>
    public enum P2K_ADJUST_FUNCTION_ID
    {
        P2K_ADJUST_FUNCTION_ID_INVALID,
        P2K_ADJUST_PAN_DIAPHRAGM_COARSE,
        P2K_ADJUST_PAN_DIAPHRAGM_FINE,
        P2K_ADJUST_PAN_DIAPHRAGM_FILTER,
        P2K_ADJUST_PAN_SENSOR_COARSE,
        P2K_ADJUST_PAN_SENSOR_FINE,
        P2K_ADJUST_PAN_SYMETRY,
        P2K_ADJUST_CEPH_PRIMARY_DIAPHRAGM,
        P2K_ADJUST_CEPH_ROTARY_FIX_POINT_COARSE,
        P2K_ADJUST_CEPH_ROTARY_FIX_POINT_FINE,
        P2K_ADJUST_CEPH_MAIN_BEAM,
        P2K_ADJUST_CEPH_QUICK_SHOT,
        P2K_ADJUST_CEPH_DIAPHRAGM_CONTROL,
        P2K_ADJUST_TSA_SENSOR,
        P2K_ADJUST_PAN_DIAPHRAGM_WIDTH_COARSE,
        P2K_ADJUST_PAN_DIAPHRAGM_WIDTH_FINE,
        P2K_ADJUST_PAN_DIAPHRAGM_FIXWIDTH,
        P2K_ADJUST_PAN_3DSENSOR_FINE,
        P2K_ADJUST_PAN_3DSENSOR_COARSE,
        P2K_ADJUST_FUNCTION_ID_LAST
    }

    /// <summary>
    /// Implicit numbering gives RABBIT 0 through NO_PRESEL 5, with LAST at 6, the count of the six
    /// anomalies.
    /// </summary>
    public enum P2K_ANOMALY
    {
        P2K_ANOMALY_RABBIT,
        P2K_ANOMALY_SHARP,
        P2K_ANOMALY_NORMAL,
        P2K_ANOMALY_CRUSH,
        P2K_ANOMALY_FLAT,
        P2K_ANOMALY_NO_PRESEL,
        P2K_ANOMALY_LAST
    }

    /// <summary>
    /// After NONE, each class is a single bit (1, 2, 4, 8), so CLASS_3 is 4, not 3.
    /// </summary>
    public enum P2K_CC_CLASS
    {
        P2K_CC_CLASS_NONE,
        P2K_CC_CLASS_1,
        P2K_CC_CLASS_2,
        P2K_CC_CLASS_3 = 4,
        P2K_CC_CLASS_4 = 8
    }

    /// <summary>
    /// Each variant after NONE is one bit from 1 to 0x1000, thirteen bits in all. Without a Flags
    /// attribute, ToString on a combined value prints its number.
    /// </summary>
    public enum P2K_CC_VARIANT
    {
        P2K_CC_VARIANT_NONE,
        P2K_CC_VARIANT_PAN_DIGITAL,
        P2K_CC_VARIANT_CEPH_L_DIGITAL = 2,
        P2K_CC_VARIANT_CEPH_R_DIGITAL = 4,
        P2K_CC_VARIANT_PAN_FILM = 8,
        P2K_CC_VARIANT_CEPH_L_FILM = 0x10,
        P2K_CC_VARIANT_CEPH_R_FILM = 0x20,
        P2K_CC_VARIANT_TSA = 0x40,
        P2K_CC_VARIANT_MECH_DIAPHRAGM = 0x80,
        P2K_CC_VARIANT_CB_STANDARD = 0x100,
        P2K_CC_VARIANT_3D_OPTION = 0x200,
        P2K_CC_VARIANT_FACESCAN = 0x400,
        P2K_CC_VARIANT_CB_WIDE = 0x800,
        P2K_CC_VARIANT_LC_DIAPHRAGM = 0x1000
    }

    /// <summary>
    /// OFF is 0, the enum default, and ON is 1.
    /// </summary>
    public enum P2K_DEMOMODE
    {
        P2K_DEMOMODE_OFF,
        P2K_DEMOMODE_ON
    }

    /// <summary>
    /// Modes start at 1, so the default value 0 of this enum matches no name. LAST at 5 is one past
    /// VALID.
    /// </summary>
    public enum P2K_DX81_RECORDING_MODE
    {
        P2K_DX81_RECORDING_MODE_CDS = 1,
        P2K_DX81_RECORDING_MODE_RESET = 2,
        P2K_DX81_RECORDING_MODE_TEST = 3,
        P2K_DX81_RECORDING_MODE_VALID = 4,
        P2K_DX81_RECORDING_MODE_LAST = 5
    }

    /// <summary>
    /// Backed by long, so INVALID at 0xffffffff fits as a positive value. Several names share a
    /// value, and Enum.ToString on such a value may return any of them.
    /// </summary>
    public enum P2K_EO_CONTROL_ATTR : long
    {
        /// <summary>
        /// The attribute marker pair, 0x20000000 and 0x30000000, lies numerically inside the
        /// overall pair, 0x10000000 and 0x40000000.
        /// </summary>
        P2K_EO_CONTROL_START_MARKER_ATTR = 0x20000000L,
        P2K_EO_CONTROL_START_MARKER_OVERALL = 0x10000000L,
        P2K_EO_CONTROL_END_MARKER_ATTR = 0x30000000L,
        P2K_EO_CONTROL_END_MARKER_OVERALL = 0x40000000L,
        /// <summary>
        /// Attribute ids start at 0x1000000, and the low 16 bits group them: 0x00xx booleans,
        /// 0x01xx functions, 0x02xx positions. ATTR_FIRST aliases BOOL_ON.
        /// </summary>
        P2K_EO_CONTROL_ATTR_FIRST = 0x1000000L,
        P2K_EO_CONTROL_ATTR_BOOL_ON = 0x1000000L,
        P2K_EO_CONTROL_ATTR_BOOL_OFF = 0x1000001L,
        P2K_EO_CONTROL_ATTR_FUNC_PAN = 0x1000100L,
        P2K_EO_CONTROL_ATTR_FUNC_CEPH = 0x1000101L,
        P2K_EO_CONTROL_ATTR_FUNC_3D = 0x1000102L,
        P2K_EO_CONTROL_ATTR_FUNC_REMOTE = 0x1000103L,
        P2K_EO_CONTROL_ATTR_POS_HOME = 0x1000200L,
        P2K_EO_CONTROL_ATTR_POS_PAN = 0x1000201L,
        P2K_EO_CONTROL_ATTR_POS_CEPH = 0x1000202L,
        P2K_EO_CONTROL_ATTR_POS_3D = 0x1000203L,
        P2K_EO_CONTROL_ATTR_POS_START = 0x1000204L,
        P2K_EO_CONTROL_ATTR_POS_END = 0x1000205L,
        P2K_EO_CONTROL_ATTR_POS_PACKAGING = 0x1000206L,
        P2K_EO_CONTROL_ATTR_POS_ROOM = 0x1000207L,
        P2K_EO_CONTROL_ATTR_POS_WALL = 0x1000208L,
        /// <summary>
        /// ATTR_LAST is 0x1000209, one past POS_WALL at 0x1000208.
        /// </summary>
        P2K_EO_CONTROL_ATTR_LAST = 0x1000209L,
        /// <summary>
        /// Value ids start at 0x2000000, with enum values under 0x00xx and int values under 0x01xx.
        /// VAL_FIRST, ENUM_VAL_FIRST and ENUM_VAL_DEVICE all equal 0x2000000.
        /// </summary>
        P2K_EO_CONTROL_ATTR_VAL_FIRST = 0x2000000L,
        P2K_EO_CONTROL_ATTR_ENUM_VAL_FIRST = 0x2000000L,
        P2K_EO_CONTROL_ATTR_ENUM_VAL_DEVICE = 0x2000000L,
        P2K_EO_CONTROL_ATTR_ENUM_VAL_SERVICE_ID = 0x2000001L,
        /// <summary>
        /// INT_VAL_FIRST aliases AMBIENT_LIGHT at 0x2000100.
        /// </summary>
        P2K_EO_CONTROL_ATTR_INT_VAL_FIRST = 0x2000100L,
        P2K_EO_CONTROL_ATTR_INT_VAL_AMBIENT_LIGHT = 0x2000100L,
        P2K_EO_CONTROL_ATTR_INT_VAL_LBA_3D = 0x2000101L,
        P2K_EO_CONTROL_ATTR_INT_VAL_CAN_STATE_ERROR = 0x2000102L,
        P2K_EO_CONTROL_ATTR_INT_VAL_ERROR = 0x2000103L,
        /// <summary>
        /// VAL_LAST is one past INT_VAL_ERROR at 0x2000103.
        /// </summary>
        P2K_EO_CONTROL_ATTR_VAL_LAST = 0x2000104L,
        P2K_EO_CONTROL_ATTR_INVALID = 0xffffffffL
    }

    /// <summary>
    /// Job ids from 0 to 0x303 fall in blocks 0x0xx, 0x1xx, 0x2xx and 0x3xx, and JOB_ID_FIRST
    /// aliases GO_HOME_POSITION at 0. Data ids start at 0x1000.
    /// </summary>
    public enum P2K_EO_CONTROL_ID : uint
    {
        P2K_EO_CONTROL_JOB_ID_FIRST = 0,
        P2K_EO_CONTROL_JOB_GO_HOME_POSITION = 0,
        P2K_EO_CONTROL_JOB_CLEAR_ERROR_STACK = 1,
        P2K_EO_CONTROL_JOB_DELETE_ERROR_LOGS = 2,
        P2K_EO_CONTROL_JOB_CONFIRM_SPECIAL_SCREENS = 3,
        P2K_EO_CONTROL_JOB_CLEAR_CAN_DIAGNOSTICS = 4,
        P2K_EO_CONTROL_JOB_EXIT_BOF_SERVICE = 5,
        P2K_EO_CONTROL_JOB_PRESS_R_KEY = 6,
        P2K_EO_CONTROL_JOB_TEST_TUBE_FAN = 0x100,
        P2K_EO_CONTROL_JOB_MOVE_HEAD_REST = 0x101,
        P2K_EO_CONTROL_JOB_START_BOF_CALIBTEST = 0x102,
        P2K_EO_CONTROL_JOB_SWITCH_PRESELECTION = 0x103,
        P2K_EO_CONTROL_JOB_MOVE_TU = 0x200,
        P2K_EO_CONTROL_JOB_MOVE_DIAPHRAGM = 0x201,
        P2K_EO_CONTROL_JOB_MOVE_CEPH = 0x202,
        P2K_EO_CONTROL_JOB_MOVE_RING = 0x203,
        P2K_EO_CONTROL_JOB_SWITCH_RETICLE = 0x300,
        P2K_EO_CONTROL_JOB_CHANGE_ACTIVATION = 0x301,
        P2K_EO_CONTROL_JOB_ENTER_BOF_SERVICE = 0x302,
        P2K_EO_CONTROL_JOB_TEST_AMBIENT_LIGHT = 0x303,
        /// <summary>
        /// JOB_ID_LAST at 0x304 is one past TEST_AMBIENT_LIGHT, so every job id is below it.
        /// </summary>
        P2K_EO_CONTROL_JOB_ID_LAST = 0x304,
        /// <summary>
        /// DATA_ID_FIRST aliases ERROR_STACK at 0x1000, and DATA_ID_LAST at 0x1002 is one past
        /// CAN_STATUS.
        /// </summary>
        P2K_EO_CONTROL_DATA_ID_FIRST = 0x1000,
        P2K_EO_CONTROL_DATA_ERROR_STACK = 0x1000,
        P2K_EO_CONTROL_DATA_CAN_STATUS = 0x1001,
        P2K_EO_CONTROL_DATA_ID_LAST = 0x1002,
        /// <summary>
        /// INVALID is 0xffff, which is 65535, not the uint maximum 0xffffffff.
        /// </summary>
        P2K_EO_CONTROL_ID_INVALID = 0xffff
    }

    /// <summary>
    /// Service ids are long-backed and mix decimal and hex literals. Read as decimal, they ascend
    /// from 100 to 3705, followed by INVALID at 0xffffffff.
    /// </summary>
    public enum P2K_EO_CONTROL_SERVICE_ID : long
    {
        P2K_EO_CONTROL_SERVICE_ID_XRAY_RAD_WITH_SEL_KVMA_LEVEL_FIX_TIME = 100L,
        P2K_EO_CONTROL_SERVICE_ID_XRAY_RAD_WITH_SEL_KVMA_LEVEL_SEL_TIME = 201L,
        P2K_EO_CONTROL_SERVICE_ID_XRAY_RAD_WITH_SEL_KVMA_LEVEL_ODIA_WO_FILTER = 203L,
        P2K_EO_CONTROL_SERVICE_ID_XRAY_RAD_WITH_SEL_KVMA_LEVEL_ODIA_W_FILTER = 204L,
        P2K_EO_CONTROL_SERVICE_ID_XRAY_RAD_WITH_SEL_KVMA_LEVEL_SEL_TIME_3D = 205L,
        P2K_EO_CONTROL_SERVICE_ID_XRAYCFG_ADJUST_PRE_HEATING_XRAY_LOC = 502L,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_TEST_TEMPERATURE_SENSOR_LOC = 505L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_DEV_SERIAL_NUMBER_LOC = 803L,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_DOSE_RATE_MSR_WITH_ROT = 1101L,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_LEAK_BEAM_MSR = 1106L,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_DOSE_MSR_3D_UNPULSED = 1114L,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_DOSE_RATE_MSR_3D = 1124L,
        /// <summary>
        /// 0x57b and 0x57c are 1403 and 1404, and 0x5e1 is 1505.
        /// </summary>
        P2K_EO_CONTROL_SERVICE_ID_TEST_CIRC_UNCONTROLLED_MOVING_LOC = 0x57bL,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_CIRC_VISUALIZE_PHOTO_SENSOR_LOC = 0x57cL,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_TEST_ACTUATOR_LOC = 0x5e1L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_DEVICE_VARIANT_LOC = 1702L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_GROUP_CODE_LOC = 1703L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_LANGUAGE_INDEX_LOC = 1704L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_REMOTE_LOC = 1706L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_KVMA_GRADATION_LOC = 1708L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_HELLO_SCREEN_LOC = 1713L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_HELLO_SCREEN_ELEM_LOC = 1714L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_ACQ_FINISHED_SIGNAL_LOC = 1715L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_OCCLUSAL_BITE_LOC = 1718L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_TRPD_PRESEL_DISABLE = 1719L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_SET_CHANGE_BRANDING = 1724L,
        /// <summary>
        /// 0x70c, 0x70f and 0x711 are 1804, 1807 and 1809.
        /// </summary>
        P2K_EO_CONTROL_SERVICE_ID_DIAG_TRIPOD_SHOW_KEY_STATUS = 0x70cL,
        P2K_EO_CONTROL_SERVICE_ID_CFG_BBB_SET_TARGET_ANGLE_LOC = 0x70fL,
        P2K_EO_CONTROL_SERVICE_ID_DIAG_BBB_CHECK_ADC_VALUES = 0x711L,
        P2K_EO_CONTROL_SERVICE_ID_TEST_PAN_SELFTEST_LOC = 3210L,
        P2K_EO_CONTROL_SERVICE_ID_TEST_3D_2D_ROI_LOC = 3250L,
        P2K_EO_CONTROL_SERVICE_ID_TEST_CEPH_SELFTEST_LOC = 3310L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_CEPH_SET_AXIS_OFFSET_LOC = 3404L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_CEPH_SET_SEC_AXIS_OFFSET_LOC = 3405L,
        /// <summary>
        /// 0xe75, 0xe76 and 0xe79 are 3701, 3702 and 3705.
        /// </summary>
        P2K_EO_CONTROL_SERVICE_ID_DIAG_NETWORK_SHOW_DATA_LOC = 0xe75L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_NETWORK_SET_DEFAULT_LOC = 0xe76L,
        P2K_EO_CONTROL_SERVICE_ID_CFG_NETWORK_CONFIGURE_DATA_DX11_LOC = 0xe79L,
        P2K_EO_CONTROL_SERVICE_ID_INVALID = 0xffffffffL
    }
}
