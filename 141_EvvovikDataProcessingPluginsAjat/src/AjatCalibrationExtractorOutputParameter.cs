namespace Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor
{
    /// <summary>
    /// Output for Ajat calibration extraction with AjatCalibrationExtractor.
    /// </summary>
    public class AjatCalibrationExtractorOutputParameter
    {
        /// <summary>
        /// Parameterless constructor needed for XML serialization.
        /// </summary>
        public AjatCalibrationExtractorOutputParameter()
        {

        }

        /// <summary>
        /// Unused by the extractor, which uses the parameterless constructor and object initializer
        /// instead.
        /// </summary>
        public AjatCalibrationExtractorOutputParameter(AjatCalibrationExtractorParameter parameter, int spinosVersion)
        {
            InputParameter = parameter;
            SpinosVersion = spinosVersion;
        }

        /// <summary>
        /// Input parameter for AjatCalibrationExtractor.
        /// </summary>
        public AjatCalibrationExtractorParameter InputParameter { get; set; }

        /// <summary>
        /// Input SPINOS version.
        /// </summary>
        public int SpinosVersion { get; set; }
    }
}
