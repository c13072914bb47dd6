/*
 * Carries calibration options for XML: a signal limit, a limiter mode and a nested set of
 * flat-image correction parameters. The constructor creates the nested object, so it is not null
 * after default construction, while SignalLimit and SignalLimiter start at their type defaults.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationOptions")]
    [Serializable]
    public class FFPAjatWrapperCalibrationOptions
    {
        public FFPAjatWrapperCalibrationOptions()
        {
            GlobalFrameCorrectionParametersFlatImage1 =
                new GlobalFrameCorrectionParametersFlatImage1();
        }

        public float SignalLimit { get; set; }

        public FFPAjatWrapperDefinitions.AjatSignalLimiterWrapper SignalLimiter { get; set; }
        public GlobalFrameCorrectionParametersFlatImage1 GlobalFrameCorrectionParametersFlatImage1 { get; set; }
    }
}
