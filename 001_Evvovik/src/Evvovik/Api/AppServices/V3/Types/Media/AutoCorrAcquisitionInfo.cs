namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Info, which is only available as a result from autocor processing
    /// </summary>
    public class AutoCorrAcquisitionInfo
    {
        /// <summary>
        /// Set only by autocor processing; a plain acquisition leaves this whole object null.
        /// </summary>
        public double AutoCal { get; set; }
    }
}
