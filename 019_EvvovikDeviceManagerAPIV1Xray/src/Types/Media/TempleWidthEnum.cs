namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Tw, Describes the facial temple width.
    /// </summary>
    public enum TempleWidthEnum
    {
        /// <summary>
        /// Relatively few soft tissue and less bone, i.e. medium or relatively larger denture bone apace.
        /// </summary>
        Small = 0,

        /// <summary>
        /// Normal soft tissue and bone supply.
        /// </summary>
        Medium = 1,

        /// <summary>
        /// A wide head of a more soft tissue and/or bone supply. Sinusitis is an exclusion criterion.
        /// </summary>
        Large = 2
    }
}
