/*
 * Gathers calibration output: an array of per-exposure results, plus summaries of masked lines and
 * masked pixels, all serializable to XML. The parameterised constructor copies the caller's
 * sequence into an array. The parameterless one, which XmlSerializer needs, pre-fills 50 empty
 * exposure entries and empty masked summaries, so no element starts null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult
{
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationResults")]
    [Serializable]
    public class CalibrationResults
    {
        public CalibrationResults(
            IEnumerable<CalibrationExposureResults> exposureResults,
            MaskedLinesResults maskedLines,
            MaskedPixelResults maskedPixels)
        {
            MaskedPixels = maskedPixels;
            MaskedLines = maskedLines;
                        
            // ToArray enumerates once, so later changes to a lazy source do not reach the stored
            // array; a null sequence throws here.
            ExposureResults = exposureResults.ToArray();
        }

        public CalibrationResults()
        {
            MaskedPixels = new MaskedPixelResults();
            MaskedLines = new MaskedLinesResults();

            // The 50 matches the default exposure count that FFPAjatWrapperCalibrationParams
            // chains to.
            ExposureResults = new CalibrationExposureResults[50];

            for (int i = 0; i < 50; i++)
            {
                ExposureResults[i] = new CalibrationExposureResults();
            }
        }

        public CalibrationExposureResults[] ExposureResults { get; set; }

        public MaskedLinesResults MaskedLines { get; set; }

        public MaskedPixelResults MaskedPixels { get; set; }
    }
}
