using System.Collections.Concurrent;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Defines common values for the error values used for ErrorEvents and exeption scenarios.
    /// </summary>
    public static class AcqSrvErrorCodes
    {
        /// <summary>
        /// Failed to update the session
        /// </summary>
        public static int EC_ORDER_UPDATE_FAILED = 11141121;

        /// <summary>
        /// Communication error occured
        /// </summary>
        public static int EC_DEV_COMMUNICATION = 12255233;

        /// <summary>
        /// Error while downloading files
        /// </summary>
        public static int EC_DEV_DOWNLOAD = 12255234;

        /// <summary>
        /// Error while uploading files
        /// </summary>
        public static int EC_DEV_UPLOAD = 12255235;

        /// <summary>
        /// Device is already connected
        /// </summary>
        public static int EC_DEV_ALREADYCONNECTED = 12255236;

        /// <summary>
        /// Device incompatible with API build
        /// </summary>
        public static int EC_DEV_INCOMPATIBLE_NETAPI = 12255237;

        /// <summary>
        /// Device could not be configured (due to timeout or general device error)
        /// </summary>
        public static int EC_DEV_CONFIGURATION = 12255238;

        #region SidieSrv
        /// <summary>
        /// SidieSrv intitialization failed
        /// </summary>
        public static int EC_SIDSRV_INIT_FAILED = 14483457;

        /// <summary>
        /// SidieSrv: import failed for an device
        /// </summary>
        public static int EC_SIDSRV_IMPORT_FAILED = 14483458;

        /// <summary>
        /// SidieSrv: failed to add device
        /// </summary>
        public static int EC_SIDSRV_ADD_DEVICE_FAILED = 14483459;

        /// <summary>
        /// Communication error with device occured
        /// </summary>
        public static int EC_SIDRV_COMMUNICATION = 14483460;
        #endregion

        #region StandlonSrv
        /// <summary>
        /// StandlonSrv intitialization failed
        /// </summary>
        public static int EC_STANDLONESRV_INIT_FAILED = 14548993;

        /// <summary>
        /// StandlonSrv: import failed for an device
        /// </summary>
        public static int EC_STANDLONESRV_IMPORT_FAILED = 14548994;

        /// <summary>
        /// StandlonSrv: failed to add device
        /// </summary>
        public static int EC_STANDLONESRV_ADD_DEVICE_FAILED = 14548995;
        #endregion

        #region DataProvisioning
        /// <summary>
        /// DataProvisioning: Service intitialization failed
        /// </summary>
        public static int EC_DP_INIT_FAILED = 15597569;

        /// <summary>
        /// DataProvisioning: Could not download data from Online Store
        /// </summary>
        public static int EC_DP_DOWNLOAD_FAILED = 15597570;

        /// <summary>
        /// DataProvisioning: Communication error occured
        /// </summary>
        public static int EC_DP_COMMUNICATION = 15597571;

        /// <summary>
        /// DataProvisioning: Operation could not be performed. Additional reason is given.
        /// </summary>
        public static int EC_DP_ERROR_RESPONSE = 15597572;
        #endregion

        #region DataProvisioningEval
        /// <summary>
        /// DataProvisioning: Service intitialization failed
        /// </summary>
        public static int EC_DPEVAL_INIT_FAILED = 15597573;

        /// <summary>
        /// DataProvisioning: Operation could not be performed. Additional reason is given.
        /// </summary>
        public static int EC_DPEVAL_ERROR_RESPONSE = 15597574;
        #endregion

        #region Acquisition
        /// <summary>
        /// Acquisition: failed to initialize
        /// </summary>
        public static int EC_ACQ_INIT_FAILED = 16711681;

        /// <summary>
        /// Acquisition: error invalid DC for the requested operation
        /// </summary>
        public static int EC_ACQ_INVALID_DC_FOR_OPERATION = 16711682;

        /// <summary>
        /// Acquisition: error not enough space in memory
        /// </summary>
        public static int EC_ACQ_NOT_ENOUGH_MEMORY = 16711683;

        /// <summary>
        /// Acquisition: exposure was terminates
        /// </summary>
        public static int EC_ACQ_EXPOSURE_TERMINATED = 16711684;

        /// <summary>
        /// Acquisition: a scan is already in process
        /// </summary>
        public static int EC_ACQ_SCAN_IN_PROGRESS = 16711685;

        /// <summary>
        /// The codes are mutable statics, so any assembly can reassign them at run time. Codes
        /// within one region are consecutive integers, so a new code in a region should take the
        /// next unused value and not collide with a neighbouring region.
        /// </summary>
        public static int EC_ACQ_RECO_IN_PROGRESS = 16711686;

        /// <summary>
        /// Acquisition: a scan is in process, downloading not possible
        /// </summary>
        public static int EC_ACQ_IMAGE_IN_PROGRESS = 16711687;

        /// <summary>
        /// Acquisition: can not find image data
        /// </summary>
        public static int EC_ACQ_NO_IMAGE_DATA_FOUND = 16711688;

        /// <summary>
        /// Acquisition: error ring buffer exceeded
        /// </summary>
        public static int EC_ACQ_RING_BUFFER_LIMIT_EXCEEDED = 16711689;
        #endregion

        #region CommonCoreModule
        /// <summary>
        /// General error
        /// </summary>
        public static int EC_GENERAL_ERROR = 16777215;
        #endregion
    }
}
