/*
 * Holds one exposure's calibration counters and a signal strength as settable properties, which
 * XmlSerializer reads and writes under the XmlRoot element name.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult
{
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationExposureResults")]
    [Serializable]
    public class CalibrationExposureResults
    {
        public int NumDarkFramesUsed { get; set; }
        public int NumFramesOutsideTemporalRange { get; set; }
        public int NumFramesProcessed { get; set; }
        public int NumXrayFramesUsed { get; set; }
        public float SignalStrength { get; set; }
    }
}
