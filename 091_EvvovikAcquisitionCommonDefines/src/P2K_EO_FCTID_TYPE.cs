using System;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Codes are grouped by their top byte: 0x00 programs, 0x01 attributes, 0x02 value parameters,
    /// 0x03 service functions. Each group has FIRST and LAST bounds so a code can be classified by
    /// a range check, for example 0x02000013 falls between VALUEPARAMETERS_FIRST and
    /// VALUEPARAMETERS_LAST.
    /// </summary>
    public enum P2K_EO_FCTID_TYPE : uint
    {
        // Programms
        P2K_EO_FCTID_START_MARKER_PRG = (0x10000000),
        /// <summary>
        /// The marker values 0x10000000 to 0x40000000 lie above every group's LAST bound, so a
        /// range check on the groups never takes a marker for a real code.
        /// </summary>
        P2K_EO_FCTID_END_MARKER_PRG = (0x20000000),
        P2K_EO_FCTID_START_MARKER_OVERALL = (0x30000000),
        P2K_EO_FCTID_END_MARKER_OVERALL = (0x40000000),

        /* description of programms */
        P2K_EO_FCTID_PROG_DESCRIPTION_FIRST = (0x00000000),

        /* description in EO_PAN */
        P2K_EO_FCTID_PAN_PROG_FIRST = (0x00000000),
        /// <summary>
        /// PROG_DESCRIPTION_FIRST, PAN_PROG_FIRST and PAN all share 0, and the enum's default value
        /// also equals them. Enum.GetName or ToString on 0 may return any of these names, so
        /// compare the numbers and not the names.
        /// </summary>
        P2K_EO_FCTID_PAN            = (0x00000000),

        P2K_EO_FCTID_PRG_P1         = (0x00000001),
        P2K_EO_FCTID_PRG_P1A        = (0x00000002),
        P2K_EO_FCTID_PRG_P1C        = (0x00000003),
        P2K_EO_FCTID_PRG_P2         = (0x00000004),
        P2K_EO_FCTID_PRG_P2A        = (0x00000005),
        P2K_EO_FCTID_PRG_P2C        = (0x00000006),
        P2K_EO_FCTID_PRG_P10        = (0x00000007),
        P2K_EO_FCTID_PRG_P10A       = (0x00000008),
        P2K_EO_FCTID_PRG_P10C       = (0x00000009),
        P2K_EO_FCTID_PRG_P12        = (0x0000000A),
        P2K_EO_FCTID_PRG_TMJ11      = (0x0000000B),
        P2K_EO_FCTID_PRG_TMJ12      = (0x0000000C),
        P2K_EO_FCTID_PRG_TMJ1A1     = (0x0000000D),
        P2K_EO_FCTID_PRG_TMJ1A2     = (0x0000000E),
        P2K_EO_FCTID_PRG_TMJ21      = (0x0000000F),
        P2K_EO_FCTID_PRG_TMJ22      = (0x00000010),
        P2K_EO_FCTID_PRG_TMJ2A1     = (0x00000011),
        P2K_EO_FCTID_PRG_TMJ2A2     = (0x00000012),
        P2K_EO_FCTID_PRG_TMJ3       = (0x00000013),
        P2K_EO_FCTID_PRG_TMJ4       = (0x00000014),
        P2K_EO_FCTID_PRG_TMJ5       = (0x00000015),
        P2K_EO_FCTID_PRG_TMJ6       = (0x00000016),
        P2K_EO_FCTID_PRG_BW1        = (0x00000017),
        P2K_EO_FCTID_PRG_BW2        = (0x00000018),
        P2K_EO_FCTID_PRG_S1         = (0x00000019),
        P2K_EO_FCTID_PRG_S2         = (0x0000001a),
        P2K_EO_FCTID_PRG_S3         = (0x0000001b),
        P2K_EO_FCTID_PRG_S4         = (0x0000001c),
        P2K_EO_FCTID_PRG_BW1P       = (0x0000001d),
        P2K_EO_FCTID_PRG_MS1        = (0x0000001e),
        P2K_EO_FCTID_PRG_P20        = (0x0000001f),
        P2K_EO_FCTID_PRG_BW10       = (0x00000020),

        /// <summary>
        /// Pan program codes must stay at or below 0xFF, because 0x100 begins the ceph block. BW10
        /// at 0x20 leaves room up to 0xFF.
        /// </summary>
        P2K_EO_FCTID_PAN_PROG_LAST  = (0x000000FF),

        /* description in EO_CEPH */
        P2K_EO_FCTID_CEPH_PROG_FIRST = (0x00000100),
        /// <summary>
        /// CEPH shares its value 0x100 with CEPH_PROG_FIRST, which is the block's lower bound. The
        /// programs in this block start at 0x101.
        /// </summary>
        P2K_EO_FCTID_CEPH           = (0x00000100),
        P2K_EO_FCTID_PRG_C1         = (0x00000101),
        P2K_EO_FCTID_PRG_C2         = (0x00000102),
        P2K_EO_FCTID_PRG_C3         = (0x00000103),
        P2K_EO_FCTID_PRG_C3_30x23   = (0x00000104),
        P2K_EO_FCTID_PRG_C4         = (0x00000105),
        P2K_EO_FCTID_CEPH_PROG_LAST = (0x000001FF),

        /* description in EO_OPERATION_VOLUME */
        P2K_EO_FCTID_3D_PROG_FIRST   = (0x00000200),
        P2K_EO_FCTID_OP3D            = (0x00000200),
        P2K_EO_FCTID_PRG_OP3D_5X5    = (0x00000201),
        P2K_EO_FCTID_PRG_OP3D_8X8    = (0x00000202),
        P2K_EO_FCTID_PRG_OP3D_11X10  = (0x00000203),
        P2K_EO_FCTID_PRG_OP3D_5X5_LD = (0x00000204),
        P2K_EO_FCTID_PRG_OP3D_8X8_LD = (0x00000205),
        P2K_EO_FCTID_PRG_OP3D_11X10_LD = (0x00000206),
        P2K_EO_FCTID_PRG_OP3D_17X13  = (0x00000207),
        P2K_EO_FCTID_3D_PROG_LAST    = (0x000002FF),

        /* description in EO_FACE_SCAN */
        P2K_EO_FCTID_FACESCAN_PROG_FIRST = (0x00000300),
        /// <summary>
        /// FC1 is the face scan program and is also the block's lower bound, 0x300. A face scan
        /// block, unlike the pan, ceph and 3D blocks, has no separate base code.
        /// </summary>
        P2K_EO_FCTID_PRG_FC1         = (0x00000300),
        P2K_EO_FCTID_FACESCAN_PROG_LAST = (0x000003FF),

        /// <summary>
        /// NO_PRESEL stays inside the program description range, just below its LAST bound, so a
        /// range check counts it as a program code.
        /// </summary>
        P2K_EO_FCTID_PRG_NO_PRESEL = (0x00FFFFFE),
        P2K_EO_FCTID_PROG_DESCRIPTION_LAST = (0x00FFFFFF),

        /* exposure object attributes */
        P2K_EO_FCTID_ATTRIBUTE_FIRST = (0x01000000),

        P2K_EO_FCTID_COMBI_MODE_OFF  = (0x01000000),
        P2K_EO_FCTID_COMBI_MODE_CONTINUE = (0x01000001),
        /// <summary>
        /// COMBI_MODE_LAST closes only the combi mode subgroup, not the whole attribute group. The
        /// attribute subgroups start at 16 code steps apart, for example 0x01000010 and 0x01000020.
        /// </summary>
        P2K_EO_FCTID_COMBI_MODE_LAST = (0x01000002),

        P2K_EO_FCTID_FAST_SCAN_ON    = (0x01000010),
        P2K_EO_FCTID_FAST_SCAN_OFF   = (0x01000011),

        P2K_EO_FCTID_OP3D_RES_MODE_STD = (0x01000020),
        P2K_EO_FCTID_OP3D_RES_MODE_HR1 = (0x01000021),
        P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE = (0x01000022),

        P2K_EO_FCTID_PAT_SYM_NONE    = (0x01000030),
        P2K_EO_FCTID_PAT_SYM_1       = (0x01000031),
        P2K_EO_FCTID_PAT_SYM_2       = (0x01000032),
        P2K_EO_FCTID_PAT_SYM_3       = (0x01000033),
        P2K_EO_FCTID_PAT_SYM_4       = (0x01000034),

        P2K_EO_FCTID_JAW_SIZE_LARGE  = (0x01000040),
        P2K_EO_FCTID_JAW_SIZE_NORMAL = (0x01000041),
        P2K_EO_FCTID_JAW_SIZE_SMALL  = (0x01000042),

        P2K_EO_FCTID_JAW_SHAPE_NORMAL = (0x01000050),
        P2K_EO_FCTID_JAW_SHAPE_U     = (0x01000051),
        P2K_EO_FCTID_JAW_SHAPE_V     = (0x01000052),

        P2K_EO_FCTID_ANOMALY_RABBIT  = (0x01000060),
        P2K_EO_FCTID_ANOMALY_SHARP   = (0x01000061),
        P2K_EO_FCTID_ANOMALY_NORMAL  = (0x01000062),
        P2K_EO_FCTID_ANOMALY_CRUSH   = (0x01000063),
        P2K_EO_FCTID_ANOMALY_FLAT    = (0x01000064),

        P2K_EO_FCTID_JAW_REGION_ALL  = (0x01000070),
        P2K_EO_FCTID_JAW_REGION_BOTTOM = (0x01000071),
        P2K_EO_FCTID_JAW_REGION_TOP  = (0x01000072),
        P2K_EO_FCTID_JAW_REGION_LEFT = (0x01000073),
        P2K_EO_FCTID_JAW_REGION_RIGHT = (0x01000074),
        P2K_EO_FCTID_JAW_QUADRANT_UR = (0x01000075),
        P2K_EO_FCTID_JAW_QUADRANT_UL = (0x01000076),
        P2K_EO_FCTID_JAW_QUADRANT_LR = (0x01000077),
        P2K_EO_FCTID_JAW_QUADRANT_LL = (0x01000078),

        P2K_EO_FCTID_TM_ANGLE_DEGREE__0 = (0x01000080),
        P2K_EO_FCTID_TM_ANGLE_DEGREE__5 = (0x01000081),
        P2K_EO_FCTID_TM_ANGLE_DEGREE_10 = (0x01000082),
        P2K_EO_FCTID_TM_ANGLE_DEGREE_15 = (0x01000083),

        P2K_EO_FCTID_CEPH_SHADING_BOTTOM = (0x01000090),
        P2K_EO_FCTID_CEPH_SHADING_TOP = (0x01000091),

        P2K_EO_FCTID_ROTCENTER_MOLAR_LEFT = (0x010000a0),
        P2K_EO_FCTID_ROTCENTER_PREMOLAR_LEFT = (0x010000a1),
        P2K_EO_FCTID_ROTCENTER_FRONT = (0x010000a2),
        P2K_EO_FCTID_ROTCENTER_PREMOLAR_RIGHT = (0x010000a3),
        P2K_EO_FCTID_ROTCENTER_MOLAR_RIGHT = (0x010000a4),
        P2K_EO_FCTID_ROTCENTER_CENTER = (0x010000a5),
        /// <summary>
        /// EXPERIMENTAL sits at the end of the 0xa0 subgroup, at 0xaf, which keeps it apart from
        /// the ordered rotation centers 0xa0 to 0xa5.
        /// </summary>
        P2K_EO_FCTID_ROTCENTER_EXPERIMENTAL = (0x010000af),

        P2K_EO_FCTID_FACE_SCAN_ON    = (0x010000b0),
        P2K_EO_FCTID_FACE_SCAN_OFF   = (0x010000b1),

        P2K_EO_FCTID_DEMOMODE_ON     = (0x010000c0),
        P2K_EO_FCTID_DEMOMODE_OFF    = (0x010000c1),

        P2K_EO_FCTID_IS_KV_INCREASE_ENABLED = (0x010000d0),
        P2K_EO_FCTID_IS_KV_INCREASE_DISABLED = (0x010000d1),

        P2K_EO_FCTID_3D_AREA_5X5     = (0x010000e0),
        P2K_EO_FCTID_3D_AREA_8X8     = (0x010000e1),
        P2K_EO_FCTID_3D_AREA_11X10   = (0x010000e2),
        P2K_EO_FCTID_3D_AREA_17X13   = (0x010000e3),
        /// <summary>
        /// UNCOLLIMATED likewise sits at the end of its subgroup, at 0xef.
        /// </summary>
        P2K_EO_FCTID_3D_AREA_UNCOLLIMATED = (0x010000ef),

        P2K_EO_FCTID_TECHN_PAN_AJAT_TYPE1 = (0x010000f0),
        P2K_EO_FCTID_TECHN_PAN_FP_HAMAMATSU_TYPE1 = (0x010000f1),
        P2K_EO_FCTID_TECHN_3D_FP_HAMAMATSU_TYPE1 = (0x010000f2),
        P2K_EO_FCTID_TECHN_CEPH_L_TDI_SHIFT_SENSOR = (0x010000f3),
        P2K_EO_FCTID_TECHN_CEPH_R_TDI_SHIFT_SENSOR = (0x010000f4),
        P2K_EO_FCTID_TECHN_PAN_SPCS_TYPE1 = (0x010000f5),

        P2K_EO_FCTID_ROTATION_TEST_ON = (0x01000100),
        P2K_EO_FCTID_ROTATION_TEST_OFF = (0x01000101),

        P2K_EO_FCTID_CHECK_CALIB_ON = (0x01000110),
        P2K_EO_FCTID_CHECK_CALIB_OFF = (0x01000111),

        /// <summary>
        /// These attribute codes have a different numbering from P2K_PIXEL_BINNING, which uses 11
        /// to 88. Converting between them needs an explicit mapping.
        /// </summary>
        P2K_EO_FCTID_BINNING_1X1 = (0x01000200),
        P2K_EO_FCTID_BINNING_2X2 = (0x01000201),
        P2K_EO_FCTID_BINNING_3X3 = (0x01000202),
        P2K_EO_FCTID_BINNING_4X4 = (0x01000203),

        P2K_EO_FCTID_CIRCULATION_UNIT_ON = (0x01000210),
        P2K_EO_FCTID_CIRCULATION_UNIT_OFF = (0x01000211),

        /// <summary>
        /// Values 0x220 to 0x226 follow the same order as P2K_FILTER_TYPE 1 to 7, so a code minus
        /// 0x0100021F gives the matching filter value. 3D_1CU and 3D_05CU have no counterpart
        /// there.
        /// </summary>
        P2K_EO_FCTID_COLL_FILTER_ID_PAN_CEPH_EMPTY = (0x01000220),
        P2K_EO_FCTID_COLL_FILTER_ID_3D = (0x01000221),
        P2K_EO_FCTID_COLL_FILTER_ID_AK = (0x01000222),
        P2K_EO_FCTID_COLL_FILTER_ID_AJAT_ADJ1 = (0x01000223),
        P2K_EO_FCTID_COLL_FILTER_ID_AJAT_ADJ2 = (0x01000224),
        P2K_EO_FCTID_COLL_FILTER_ID_AJAT_ADJ3 = (0x01000225),
        P2K_EO_FCTID_COLL_FILTER_ID_AJAT_ADJ4 = (0x01000226),
        P2K_EO_FCTID_COLL_FILTER_ID_3D_1CU = (0x01000227),
        P2K_EO_FCTID_COLL_FILTER_ID_3D_05CU = (0x01000228),

        P2K_EO_FCTID_RECORD_KIND_NONE = (0x01000230),
        P2K_EO_FCTID_RECORD_KIND_PAN = (0x01000231),
        P2K_EO_FCTID_RECORD_KIND_CEPH = (0x01000232),
        P2K_EO_FCTID_RECORD_KIND_OP_VOLUME = (0x01000233),

        P2K_EO_FCTID_SUBID_GENERIC_DEFAULT = (0x01000250),
        P2K_EO_FCTID_SUBID_GENERIC_1 = (0x01000251),
        P2K_EO_FCTID_SUBID_GENERIC_2 = (0x01000252),
        P2K_EO_FCTID_SUBID_GENERIC_3 = (0x01000253),

        P2K_EO_FCTID_FAST_ADJCALIB_WORKFLOW_OFF = (0x01000270),
        P2K_EO_FCTID_FAST_ADJCALIB_WORKFLOW_ON  = (0x01000271),

        P2K_EO_FCTID_AUTOHOME_ON_ENTRY_OFF = (0x01000280),
        P2K_EO_FCTID_AUTOHOME_ON_ENTRY_ON  = (0x01000281),

        P2K_EO_FCTID_COLLIM_POS_PAN         = (0x010002a0),
        P2K_EO_FCTID_COLLIM_POS_PAN_STATUS  = (0x010002a1),
        P2K_EO_FCTID_COLLIM_POS_PAN_BW1     = (0x010002a2),
        P2K_EO_FCTID_COLLIM_POS_CEPH        = (0x010002a3),
        P2K_EO_FCTID_COLLIM_POS_SRV1        = (0x010002a4),
        P2K_EO_FCTID_COLLIM_POS_PAN_QUALITY = (0x010002a5),
        P2K_EO_FCTID_COLLIM_POS_LEAKAGE_TEST = (0x010002a6),

        P2K_EO_FCTID_ATTRIBUTE_LAST = (0x01FFFFFF),

        /* exposure object valueparameter */
        P2K_EO_FCTID_VALUEPARAMETERS_FIRST = (0x02000000),

        /// <summary>
        /// Value parameters start at 0x02000010, which leaves 0x02000000 to 0x0200000F unused.
        /// Within this group the subgroups are also spaced 16 codes apart.
        /// </summary>
        P2K_EO_FCTID_SEQUENCE_ID     = (0x02000010),
        P2K_EO_FCTID_KV_VALUE_BASE   = (0x02000011),
        P2K_EO_FCTID_KV_VALUE_UPPER  = (0x02000012),
        P2K_EO_FCTID_MA_VALUE_BASE   = (0x02000013),
        P2K_EO_FCTID_XRAY_PULSEWIDTH = (0x02000014),
        P2K_EO_FCTID_NO_OF_PARTIAL_IMAGES = (0x02000015),

        P2K_EO_FCTID_IMAGE_ROI_PARAM_X_LEFT = (0x02000020),
        P2K_EO_FCTID_IMAGE_ROI_PARAM_X_RIGHT = (0x02000021),
        P2K_EO_FCTID_IMAGE_ROI_PARAM_Y_UPPER = (0x02000022),
        P2K_EO_FCTID_IMAGE_ROI_PARAM_Y_LOWER = (0x02000023),

        P2K_EO_FCTID_NR_OF_COLUMNS   = (0x02000030),
        P2K_EO_FCTID_NR_OF_ROWS      = (0x02000031),
        P2K_EO_FCTID_DARK_CURRENT_ROWS = (0x02000032),
        P2K_EO_FCTID_TRAILING_ROWS   = (0x02000033),
        P2K_EO_FCTID_GEO_CALIB_ID_TRACK = (0x02000034),
        P2K_EO_FCTID_PIXEL_WIDTH     = (0x02000035),
        P2K_EO_FCTID_PIXEL_HEIGHT    = (0x02000036),
        P2K_EO_FCTID_FRAME_WIDTH     = (0x02000037),
        P2K_EO_FCTID_FRAME_HEIGHT    = (0x02000038),

        P2K_EO_FCTID_COLL_LEFT_POS   = (0x02000040),
        P2K_EO_FCTID_COLL_RIGHT_POS  = (0x02000041),
        P2K_EO_FCTID_COLL_UPPER_POS  = (0x02000042),
        P2K_EO_FCTID_COLL_LOWER_POS  = (0x02000043),
        P2K_EO_FCTID_COLL_FILTER_POS = (0x02000044),
        P2K_EO_FCTID_COLL_TURNUNIT_POS = (0x02000045),
        P2K_EO_FCTID_COLL_SHIFT_OFFSET_HOR = (0x02000046),
        P2K_EO_FCTID_COLL_SHIFT_OFFSET_VER = (0x02000047),
        P2K_EO_FCTID_COLL_OPEN_OFFSET_HOR = (0x02000048),
        P2K_EO_FCTID_COLL_OPEN_OFFSET_VER = (0x02000049),
        P2K_EO_FCTID_COLL_OFFSET_FILTER = (0x0200004a),
        P2K_EO_FCTID_COLL_OFFSET_TURNUNIT = (0x0200004b),
        P2K_EO_FCTID_OFFSET_CEPH_SENSOR = (0x0200004c),
        P2K_EO_FCTID_OFFSET_CEPH_SEKBL = (0x0200004d),

        /// <summary>
        /// The nominal collimator positions take 0x58 to 0x5b, so they do not overlap the offsets
        /// that end at 0x4d.
        /// </summary>
        P2K_EO_FCTID_COLL_NOM_LEFT_POS = (0x02000058),
        P2K_EO_FCTID_COLL_NOM_RIGHT_POS = (0x02000059),
        P2K_EO_FCTID_COLL_NOM_UPPER_POS = (0x0200005a),
        P2K_EO_FCTID_COLL_NOM_LOWER_POS = (0x0200005b),

        P2K_EO_FCTID_FRHD_POSITION = (0x02000060),
        P2K_EO_FCTID_TMPL_POSITION = (0x02000061),
        P2K_EO_FCTID_TRPD_POSITION = (0x02000062),
        P2K_EO_FCTID_PAN_ROI_SHIFT_OFFSET = (0x02000063),
        P2K_EO_FCTID_TRPD_POSITION_NORMALIZED = (0x02000064),

        P2K_EO_FCTID_XRAY_DURATION = (0x02000070),
        P2K_EO_FCTID_TOTAL_DOSE = (0x02000071),
        P2K_EO_FCTID_DOSE_AREA_PRODUCT = (0x02000072),
        P2K_EO_FCTID_CRC_ERROR_COUNT = (0x02000073),
        P2K_EO_FCTID_ARC_COUNT = (0x02000074),

        P2K_EO_FCTID_TECHNOLOGY = (0x02000080),

        P2K_EO_FCTID_VALUEPARAMETERS_LAST = (0x02FFFFFF),


        /* service function description */
        P2K_EO_FCTID_SRVFCT_FIRST    = (0x03000000),

        /* Pan Service-Functions */
        P2K_EO_FCTID_SRVFCT_PAN_FIRST = (0x03000001),

        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_SENSOR_COARSE = (0x03000002),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_SENSOR_FINE = (0x03000003),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_SYMETRY = (0x03000004),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_SHIFT_COARSE = (0x03000005),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_SHIFT_FINE = (0x03000006),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_WIDTH_COARSE = (0x03000007),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_WIDTH_FINE = (0x03000008),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_FILTER = (0x03000009),
        P2K_EO_FCTID_SRVFCT_ADJUST_PAN_DIAPHRAGM_FIXWIDTH = (0x0300000a),
        /// <summary>
        /// ADJUST_FREE_2 takes up 0x0300000b in the sequence, so the codes after it keep their
        /// values.
        /// </summary>
        P2K_EO_FCTID_SRVFCT_ADJUST_FREE_2 = (0x0300000b),

        P2K_EO_FCTID_SRVFCT_QUALITY_PAN = (0x0300000c),
        P2K_EO_FCTID_SRVFCT_TESTIMAGE_PAN = (0x0300000d),
        P2K_EO_FCTID_SRVFCT_SPECIAL_XRAY_PAN = (0x0300000e),
        P2K_EO_FCTID_SRVFCT_SPECIAL_TEST_PAN = (0x0300000f),
        P2K_EO_FCTID_SRVFCT_SPECIAL_DIAPHRAGM_PAN = (0x03000010),
        P2K_EO_FCTID_SRVFCT_HAMAMATSU_PAN_SHADING_COLLIMATED = (0x03000011),
        P2K_EO_FCTID_SRVFCT_AJAT_DOSE_FILTER_CALIB = (0x03000012),
        P2K_EO_FCTID_SRVFCT_AJAT_DOSE_SERIES_CALIB = (0x03000013),
        P2K_EO_FCTID_SRVFCT_DARK_IMAGE = (0x03000014),
        P2K_EO_FCTID_SRVFCT_BLEMISH_PAN = (0x03000015),
		[Obsolete]
        P2K_EO_FCTID_SRVFCT_HAMAMATSU_PAN_BLEMISH=P2K_EO_FCTID_SRVFCT_BLEMISH_PAN,
        P2K_EO_FCTID_SRVFCT_HAMAMATSU_PAN_SHADING_NOT_COLLIMATED = (0x03000016),
        P2K_EO_FCTID_SRVFCT_HAMAMATSU_PAN_SHADING_NOT_COLLIMATED_MULTIPART = (0x03000017),
        P2K_EO_FCTID_SRVFCT_QUALITY_CHECK_PAN = (0x03000018),
        P2K_EO_FCTID_SRVFCT_QUALITY_DOSE_PAN = (0x03000019),
        P2K_EO_FCTID_SRVFCT_PAN_SHADING = (0x0300001a),
        P2K_EO_FCTID_SRVFCT_GENERIC_PAN = (0x0300001b),

        /// <summary>
        /// The pan service functions take 0x03000001 to 0x030000FF, and the ceph block begins at
        /// 0x03000100.
        /// </summary>
        P2K_EO_FCTID_SRVFCT_PAN_LAST = (0x030000FF),

        /* Ceph Service-Functions */
        P2K_EO_FCTID_SRVFCT_CEPH_FIRST  = (0x03000100),

        P2K_EO_FCTID_SRVFCT_ADJUST_CEPH_PRIMARY_DIAPHRAGM = (0x03000101),
        P2K_EO_FCTID_SRVFCT_ADJUST_CEPH_ROTARY_FIX_POINT_COARSE = (0x03000102),
        P2K_EO_FCTID_SRVFCT_ADJUST_CEPH_ROTARY_FIX_POINT_FINE = (0x03000103),
        P2K_EO_FCTID_SRVFCT_ADJUST_CEPH_MAIN_BEAM = (0x03000104),
        P2K_EO_FCTID_SRVFCT_QUALITY_CEPH = (0x03000105),
        P2K_EO_FCTID_SRVFCT_TESTIMAGE_CEPH = (0x03000106),
        P2K_EO_FCTID_SRVFCT_SPECIAL_XRAY_CEPH = (0x03000107),
        P2K_EO_FCTID_SRVFCT_SPECIAL_TEST_CEPH = (0x03000108),
        P2K_EO_FCTID_SRVFCT_SPECIAL_DIAPHRAGM_CEPH = (0x03000109),
        P2K_EO_FCTID_SRVFCT_TEST_IMAGE_WITH_CIRC_CEPH = (0x0300010a),
        P2K_EO_FCTID_SRVFCT_ADJUST_CEPH_EARPLUG = (0x0300010b),
        P2K_EO_FCTID_SRVFCT_QUALITY_CHECK_CEPH = (0x0300010c),
        P2K_EO_FCTID_SRVFCT_QUALITY_DOSE_CEPH = (0x0300010d),
        P2K_EO_FCTID_SRVFCT_GENERIC_CEPH = (0x0300010e),
        P2K_EO_FCTID_SRVFCT_BLEMISH_CEPH = (0x0300010f),
        P2K_EO_FCTID_SRVFCT_CEPH_SHADING = (0x03000110),

        P2K_EO_FCTID_SRVFCT_CEPH_LAST  = (0x030001FF),

        /* Services on the Record Device */
        P2K_EO_FCTID_SRVFCT_REC_KIND_ON_DEVICE_FIRST = (0x03000200),

        /// <summary>
        /// QUALITY and TESTIMAGE apply to the record device as a whole. They are separate from the
        /// pan, ceph and 3D versions in the other blocks.
        /// </summary>
        P2K_EO_FCTID_SRVFCT_QUALITY = (0x03000201),
        P2K_EO_FCTID_SRVFCT_TESTIMAGE = (0x03000202),

        P2K_EO_FCTID_SRVFCT_REC_KIND_ON_DEVICE_LAST = (0x030002FF),

        /* 3D Service-Functions */
        P2K_EO_FCTID_SRVFCT_3D_FIRST = (0x03000300),

        P2K_EO_FCTID_SRVFCT_ADJUST_3D_SENSOR = (0x03000301),
        P2K_EO_FCTID_SRVFCT_ADJUST_3D_DIAPHRAGM = (0x03000302),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_SHADING = (0x03000303),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_GEO = (0x03000304),
        P2K_EO_FCTID_SRVFCT_3D_QUALITY_ST1 = (0x03000305),
        P2K_EO_FCTID_SRVFCT_3D_DOSE_ST1 = (0x03000306),
        P2K_EO_FCTID_SRVFCT_3D_TEST_DARK = (0x03000307),
        P2K_EO_FCTID_SRVFCT_3D_TEST_IMAGE = (0x03000308),
        P2K_EO_FCTID_SRVFCT_3D_CONTROL_DIAPHRAGM = (0x03000309),
        P2K_EO_FCTID_SRVFCT_3D_OPEN_DIAPHRAGM = (0x0300030a),
        P2K_EO_FCTID_SRVFCT_3D_BLEMISH = (0x0300030b),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_SHADING_NOT_COLLIMATED = (0x0300030c),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_DIAPHRAGM = (0x0300030d),
        P2K_EO_FCTID_SRVFCT_3D_QUALITY_ST0 = (0x0300030e),
        P2K_EO_FCTID_SRVFCT_3D_DOSE_ST0 = (0x0300030f),
        P2K_EO_FCTID_SRVFCT_3D_CONTROL_DIAPHRAGM_ST1 = (0x03000310),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_GEO_5X5 = (0x03000311),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_GEO_8X8 = (0x03000312),
        P2K_EO_FCTID_SRVFCT_3D_CALIB_GEO_11X10 = (0x03000313),
        P2K_EO_FCTID_SRVFCT_3D_QUALITY_CHECK_ST0 = (0x03000314),
        P2K_EO_FCTID_SRVFCT_3D_QUALITY_CHECK_ST1 = (0x03000315),
        P2K_EO_FCTID_SRVFCT_3D_GENERIC = (0x03000316),
        /// <summary>
        /// CALIB_GEO_17X13 is appended at the end of the block instead of next to the other
        /// CALIB_GEO codes, so the values already in use do not shift.
        /// </summary>
        P2K_EO_FCTID_SRVFCT_3D_CALIB_GEO_17X13 = (0x03000317),
        P2K_EO_FCTID_SRVFCT_3D_LAST = (0x030003FF),

        P2K_EO_FCTID_SRVFCT_LAST    = (0x03FFFFFF),

        /// <summary>
        /// INVALID is 0xFFFFFFFF, which lies above every group and marker. It needs the uint base
        /// type, since it does not fit in int.
        /// </summary>
        P2K_EO_FCTID_INVALID        = (0xFFFFFFFFu)
    }
}
