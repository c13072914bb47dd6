namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    /// <summary>
    ///     Contains all automatic correlation found features that are considered to be useful for a processing step.
    /// </summary>
    public class AutoCorrAcquisitionInfo
        {
        /// <summary>
        ///     Gets or sets a value indicating an automatically generated calibration value.
        /// </summary>
        public double AutoCal { get; set; }
        }
    }
