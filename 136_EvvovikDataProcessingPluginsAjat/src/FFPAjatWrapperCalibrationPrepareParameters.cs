/*
 * Serializable wrapper for calibration-preparation settings. Its sole member, the masking
 * criteria, is created in the constructor, so a new instance never holds null there.
 */
using Evvovik.DataProcessing.Base.Definitions;
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperCalibrationPrepareParameters")]
    public class FFPAjatWrapperCalibrationPrepareParameters
    {
        public FFPAjatWrapperCalibrationPrepareParameters()
        {
            MaskingCriteria = new FFPAjatWrapperCalibrationMaskingCriteria();
        }

        public FFPAjatWrapperCalibrationMaskingCriteria MaskingCriteria { get; set; }
    }
}
