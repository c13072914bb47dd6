namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Contains keys for the meta data of an OPG image.
    /// </summary>
    public static class OPGImageMetadataKeys
    {
        /// <summary>
        /// Metadata key under which the dose area product is stored.
        /// </summary>
        public const string DOSE_AREA_PRODUCT = "DoseAreaProduct";
        /// <summary>
        /// Metadata key for the metadata of each partial image.
        /// </summary>
        public const string PARTIALIMAGE_METADATA = "PartialImageMetaData";
    }
}
