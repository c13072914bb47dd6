/*
 * Lists the kinds of result a component can hand on; the values run from 0 in declaration order.
 */
namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    public enum DataObjectResultType
    {
        UNKNOWN = 0,
        IMAGE_CONTAINER,
        URI,
        BYTE_ARRAY,
        PROJECTION,
        VOLUME_COMPLETE,
        VOLUME_SLICE,
        VOLUME_META_DATA,
        IMAGE_OPG,
        CORRECTED_RAW_DATA,
        ADJUST_XML,
        ADJUST_IMAGE,
        CALIBRATION_DATA,
        CHAIN_CONFIG_XML,
        PREPOSTPROC_IMAGE_OPG,
        TIF_IMAGE,
        IMAGE_CEPH,
        VOLUME_PART,
        LOG_FILE,
        APKP_IMAGE,
        APKP_RESULT,
        XML_DOCUMENT,
        PRECALC_LAYER,
        PRECALC_ANGLES,
        DICOM_FILE,

        /// <summary>
        /// Equals the number of real types above it; new types must be added before this member.
        /// </summary>
        DATAOBJECTRESULTTYPE_COUNT
    }
}
