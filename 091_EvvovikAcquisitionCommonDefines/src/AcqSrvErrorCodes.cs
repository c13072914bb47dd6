/*
 * Defines the integer error codes the acquisition server reports, in groups. Codes in a group
 * share a prefix in the upper bits, such as 0x00BB, and are numbered from 1 in the low 16 bits.
 * AcquisitionServerError carries one of them in ErrorCode and prints it in hex.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// These are static fields, not const. They are read at run time, can be reassigned, and cannot
    /// be used as case labels in a switch.
    /// </summary>
    public static class AcqSrvErrorCodes
    {
        public static int EC_ORDER_UPDATE_FAILED = 0x00AA0001;

        public static int EC_DEV_COMMUNICATION = 0x00BB0001;
        public static int EC_DEV_DOWNLOAD = 0x00BB0002;
        public static int EC_DEV_UPLOAD = 0x00BB0003;
        public static int EC_DEV_ALREADYCONNECTED = 0x00BB0004;
        public static int EC_DEV_INCOMPATIBLE_NETAPI = 0x00BB0005;
        public static int EC_DEV_CONFIGURATION = 0x00BB0006;

        public static int EC_SIDSRV_INIT_FAILED = 0x00DD0001;
        public static int EC_SIDSRV_IMPORT_FAILED = 0x00DD0002;
        public static int EC_SIDSRV_ADD_DEVICE_FAILED = 0x00DD0003;
        public static int EC_SIDRV_COMMUNICATION = 0x00DD0004;

        public static int EC_STANDLONESRV_INIT_FAILED = 0x00DE0001;
        public static int EC_STANDLONESRV_IMPORT_FAILED = 0x00DE0002;
        public static int EC_STANDLONESRV_ADD_DEVICE_FAILED = 0x00DE0003;

        public static int EC_DP_INIT_FAILED = 0x00EE0001;
        public static int EC_DP_DOWNLOAD_FAILED = 0x00EE0002;
        public static int EC_DP_COMMUNICATION = 0x00EE0003;
        public static int EC_DP_ERROR_RESPONSE = 0x00EE0004;

        /// <summary>
        /// These continue the 0x00EE group after the EC_DP codes and take 5 and 6, so a new EC_DP
        /// code has to skip those numbers.
        /// </summary>
        public static int EC_DPEVAL_INIT_FAILED = 0x00EE0005;
        public static int EC_DPEVAL_ERROR_RESPONSE = 0x00EE0006;

        public static int EC_ACQ_INIT_FAILED = 0x00FF0001;
        public static int EC_ACQ_INVALID_DC_FOR_OPERATION = 0x00FF0002;
        public static int EC_ACQ_NOT_ENOUGH_MEMORY = 0x00FF0003;
        public static int EC_ACQ_EXPOSURE_TERMINATED = 0x00FF0004;
        public static int EC_ACQ_SCAN_IN_PROGRESS = 0x00FF0005;
        public static int EC_ACQ_RECO_IN_PROGRESS = 0x00FF0006;
        public static int EC_ACQ_IMAGE_IN_PROGRESS = 0x00FF0007;
        public static int EC_ACQ_NO_IMAGE_DATA_FOUND = 0x00FF0008;
        public static int EC_ACQ_RING_BUFFER_LIMIT_EXCEEDED = 0x00FF0009;

        /// <summary>
        /// Every bit below the top byte is set, so this is above every other code here and prints
        /// as 0xFFFFFF.
        /// </summary>
        public static int EC_GENERAL_ERROR = 0x00FFFFFF;

    }
}
