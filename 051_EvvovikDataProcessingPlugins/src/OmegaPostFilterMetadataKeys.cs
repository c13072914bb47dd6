/*
 * Metadata key names for the post filter's version and stored parameter.
 */
namespace Evvovik.DataProcessing.Plugins
{
    public static class OmegaPostFilterMetadataKeys
    {
        public const string VERSION = "OmegaPostFilterVersion";
        public const string STOREDPARAMETER = "OmegaPostFilterStoredParameter";
    }
}
