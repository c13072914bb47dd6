namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Contains the anatomic regions
    /// </summary>
    public class AnatomicRegionsUpdateInfo
    {
        /// <summary>
        /// Null and an empty array are two distinct states that callers may need to tell apart.
        /// </summary>
        public string[] AnatomicRegions { get; set; }
    }
}
