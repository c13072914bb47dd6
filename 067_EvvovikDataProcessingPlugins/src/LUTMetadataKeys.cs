namespace Evvovik.DataProcessing.Plugins
{
    /// <summary>
    /// Defines the LUT-related metadata keys.
    /// </summary>
    public static class LUTMetadataKeys
    {
        /// <summary>
        /// Version of the LUT algorithms
        /// </summary>
        public const string VERSION = "LUTVersion";

        /// <summary>
        /// Normalization minimum
        /// </summary>
        public const string NORMALIZEMINIMUM = "LUTNormalizeMinimum";

        /// <summary>
        /// Normalization maximum
        /// </summary>
        public const string NORMALIZEMAXIMUM = "LUTNormalizeMaximum";
    }
}
