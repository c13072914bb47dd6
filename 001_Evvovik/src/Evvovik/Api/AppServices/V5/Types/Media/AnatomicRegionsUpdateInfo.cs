namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    /// <summary>
    ///     Contains fields of a media that is allowed to be updated.
    /// </summary>
    public class AnatomicRegionsUpdateInfo
        {
        /// <summary>
        ///     Gets or sets the anatomic regions.
        /// </summary>
        public string[] AnatomicRegions { get; set; }
        }
    }
