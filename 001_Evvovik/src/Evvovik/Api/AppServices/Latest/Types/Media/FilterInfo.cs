namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Class FilterInfo.
    /// Filter identifier and parameter.
    /// </summary>
    public class FilterInfo
    {
        /// <summary>
        /// Filter identifier.
        /// </summary>
        public string FilterKey { get; set; }
        
        /// <summary>
        /// Filter parameter.
        /// </summary>
        public string FilterParameter { get; set; }
    }

}
