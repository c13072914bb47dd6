namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Records which filter was applied to an image and with which parameter. FilterKey is expected
    /// to match a FilterOption key, and FilterParameter stays a plain string whose format each
    /// filter defines.
    /// </summary>
    public class FilterInfo
    {
        /// <summary>
        /// Key of the Filter which is applied to the image.
        /// See FilterOption for a full list.
        /// </summary>
        public string FilterKey { get; set; }
        /// <summary>
        /// Parameter of the applied filter.
        /// If required, this paramter is defined by the calling client while requesting the image.
        /// The format of the string must be defined for the spcific filter.
        /// Example: "AHExposure" is set as FilterKey and the define exposure of "60" in the CBCT paramter
        /// must be passed as "60" in this string.
        /// </summary>
        public string FilterParameter { get; set; }
    }
}
