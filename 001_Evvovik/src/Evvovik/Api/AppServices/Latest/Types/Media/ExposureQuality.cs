namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Class ExposureQuality.
    /// </summary>
    public class ExposureQuality
    {
        /// <summary>
        /// Lower bound for acceptable values.
        /// </summary>
        public double Low { get; set; }
        /// <summary>
        /// Upper bound for acceptable values.
        /// </summary>
        public double High { get; set; }
        /// <summary>
        /// Optimum value.
        /// </summary>
        public double Optimum { get; set; }
        /// <summary>
        /// Result value.
        /// </summary>
        public double Value { get; set; }
    }

}
