namespace Evvovik.DeviceManager.API.V1.Xray.Types.Patient
{
    /// <summary>
    /// Enumeration of search modes.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// The lax search mode means that all requested fields have to match,
        /// ignoring case sensitivity.
        /// </summary>
        lax,

        /// <summary>
        /// In addition to the lax search, the strict search performs a case
        /// sensitive search.
        /// </summary>
        strict
    }
}
