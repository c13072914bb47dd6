/*
 * Masking criteria for calibration: six FFPAjatWrapperParameterRange members and integer sizes for
 * an edge region and a neighbourhood. The ranges cover max, min and median gain, once for the
 * whole image and once for the edge. The constructor creates every range, so none is null on a new
 * object and callers can assign their bounds directly.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationMaskingCriteria")]
    public class FFPAjatWrapperCalibrationMaskingCriteria
    {
        public FFPAjatWrapperCalibrationMaskingCriteria()
        {
            MaxGain = new FFPAjatWrapperParameterRange();
            MinGain = new FFPAjatWrapperParameterRange();
            MedianGainEdge = new FFPAjatWrapperParameterRange();
            MaxGainEdge = new FFPAjatWrapperParameterRange();
            MinGainEdge = new FFPAjatWrapperParameterRange();
            MedianGain = new FFPAjatWrapperParameterRange();
        }

        public int EdgeRegionHeight { get; set; }
        public int EdgeRegionWidth { get; set; }
        public FFPAjatWrapperParameterRange MaxGain { get; set; }
        public FFPAjatWrapperParameterRange MaxGainEdge { get; set; }
        public FFPAjatWrapperParameterRange MedianGain { get; set; }
        public FFPAjatWrapperParameterRange MedianGainEdge { get; set; }
        public FFPAjatWrapperParameterRange MinGain { get; set; }
        public FFPAjatWrapperParameterRange MinGainEdge { get; set; }
        public int NeighHeight { get; set; }
        public int NeighWidth { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperParameterRange")]
    public class FFPAjatWrapperParameterRange
    {
        /// <summary>
        /// Each range holds a global and a local low/high pair. The defaults set in
        /// AjatFrameCorrectorParameter keep Low below High in both pairs, but this class does not
        /// check that order.
        /// </summary>
        public float GlobalHigh { get; set; }
        public float GlobalLow { get; set; }
        public float LocalHigh { get; set; }
        public float LocalLow { get; set; }
    }
}
