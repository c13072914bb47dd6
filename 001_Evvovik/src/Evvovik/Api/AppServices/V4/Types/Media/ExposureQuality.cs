using System.Linq;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Optional information about media quality.
    /// Quality is measured depending on implementation, see source type for interpretation.
    /// </summary>
    public class ExposureQuality
    {
        /// <summary>
        /// Lower specification limit.
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// Upper specification limit.
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// Optimum Quality value within interval from Low to High.
        /// </summary>
        public double Optimum { get; set; }

        /// <summary>
        /// Actual quality value.
        /// </summary>
        public double Value { get; set; }
    }
}
