namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Enumerates all possible tpes 
    /// </summary>
    public enum DataObjectResultType
    {
        /// <summary>
        /// Basic/default value - unknown type. 
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// An <see cref="IImageContainer<<!-- -->"/>, which will probably be hold in a ZIP container afterwards.
        /// </summary>
        IMAGE_CONTAINER,

        /// <summary>
        /// An Url as basic output.
        /// </summary>
        URI,

        /// <summary>
        /// Raw byte array - no further definition.
        /// </summary>
        BYTE_ARRAY,

        /// <summary>
        /// 2D array - projections
        /// </summary>
        PROJECTION,

        /// <summary>
        /// 3D array - volume container (complete).
        /// </summary>
        VOLUME_COMPLETE,

        /// <summary>
        /// 3D array - volume container as sliced array.
        /// <see cref="VolumeBaseParameter"/>
        /// </summary>
        VOLUME_SLICE,

        /// <summary>
        /// additional volume data (minimum, maximum, values)
        /// <see cref="VolumeBaseParameter"/>
        /// </summary>
        VOLUME_META_DATA,

        /// <summary>
        /// Image (files) of a Orthopantomogram (pano).
        /// </summary>
        IMAGE_OPG,

        /// <summary>
        /// Data of "tomogram data set".
        /// </summary>
        CORRECTED_RAW_DATA,

        /// <summary>
        /// Camera adjustments as XML data.
        /// </summary>
        ADJUST_XML,

        /// <summary>
        /// Camera adjustments as Images (black &amp; white pictures)
        /// </summary>
        ADJUST_IMAGE,

        /// <summary>
        /// Calibration data (e.g. 3D array, files)
        /// </summary>
        CALIBRATION_DATA,

        /// <summary>
        /// A tomogram reconstruction chain configuration as XML.
        /// </summary>
        CHAIN_CONFIG_XML,

        /// <summary>
        /// OPG Images after PrePostProc (e.g. Bitmap or Overlay).
        /// </summary>
        PREPOSTPROC_IMAGE_OPG,

        /// <summary>
        /// TIFF image.
        /// </summary>
        TIF_IMAGE,

        /// <summary>
        /// Images of a ceph shot.
        /// </summary>
        IMAGE_CEPH,

        /// <summary>
        /// A volume part.
        /// </summary>
        VOLUME_PART,

        /// <summary>
        /// Log files
        /// </summary>
        LOG_FILE,

        /// <summary>
        /// APKP output images
        /// </summary>
        APKP_IMAGE,
        /// <summary>
        /// APKP output (images or xml)
        /// </summary>
        APKP_RESULT,

        /// <summary>
        /// XML output
        /// </summary>
        XML_DOCUMENT,
        /// <summary>
        /// Entries without doc comments are still valid result types; keep this ordering.
        /// </summary>
        PRECALC_LAYER,
        PRECALC_ANGLES,
        DICOM_FILE,
        VOLUME_ROTATE,
        STL_SURFACE,
        VOLUME_SLICE_IMAGE, // 8bit image for Volume Slice
        VIA_RESULT, //!< VIA_RESULT for DataProcessing Standalone Components
        FloatArrayTxt, // float array written as text
        CalibrationFileInvalid, // calibration file whose quality is too low
        Volume32Bit,
        Volume2D32Bit,
        MetaProjectionInformation,
        MetaSensorInformation,
        METADATA_ONLY,
        OBJECT_FILE_TIFF_FOLDER,
        ObjResTypeImage,
        ObjResTypeImageResult,
        Plain_Element,
        Plain_Reco_Out,
        PostProc_Out,
        PreProc_In,
        REC_VOLUME_PHYSICAL,
        Test_Result,
        LastSeparableImage_All,

        /// <summary>
        /// Must stay the last member: its value equals the number of result types and is used to
        /// size arrays. New types go above it.
        /// </summary>
        DATAOBJECTRESULTTYPE_COUNT /* Always KEEP LAST ENTRY. Number of entries for array bounds. */
    }
}
