namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Holds plain doubles with no checks, so nothing enforces that Value lies between Low and High
    /// or that Low does not exceed High; every field starts at zero.
    /// </summary>
    public class ExposureQuality
    {
        #region Fields

        private double _low;
        private double _high;
        private double _optimum;
        private double _value;

        #endregion

        #region Properties
        /// <summary>
        /// Lowest limit for image realtive to the exposed body surface.
        /// </summary>
        public double Low
        {
            get => _low;
            set => _low = value;
        }

        /// <summary>
        /// Highest limit for image realtive to the exposed body surface.
        /// </summary>
        public double High
        {
            get => _high;
            set => _high = value;
        }

        /// <summary>
        /// Optimum exposure.
        /// </summary>
        public double Optimum
        {
            get => _optimum;
            set => _optimum = value;
        }

        /// <summary>
        /// Value of the exposure in the image. This has to be in the range of low till high.
        /// </summary>
        public double Value
        {
            get => _value;
            set => _value = value;
        }

        #endregion
    }
}
