/*
 * Adds three quality parameters to the shared MTF result, and both constructors pass the MTF data
 * straight to DPEvalResult. The extra parameters start as default ParamBaseClass objects, with an
 * open band and Passed false, instead of null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Results
{
    [Serializable]
    [XmlInclude(typeof(DPEvalResult))]
    public class Cfr3DEvalResults : DPEvalResult
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; all base data starts null.
        /// </summary>
        private Cfr3DEvalResults() : base(null, null, null, null, null, null)
        { }

        public Cfr3DEvalResults(ParamBaseClass mtf10QualityParam, ParamBaseClass mtf50QualityParam,
                                List<double> mtf, List<double> frequency, byte[] tifImageBytes, RoiBaseClass mtfRoi)
                                : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        { }

        #region ------------------   PROPERTIES   ------------------
        /// <summary>
        /// Because these are initialised, they are written to XML even when never set.
        /// </summary>
        [XmlElement(ElementName = "ContrastScaleQualityParam")]
        public ParamBaseClass ContrastScaleQualityParam { get; set; } = new ParamBaseClass();

        [XmlElement(ElementName = "NoiseQualityParam")]
        public ParamBaseClass NoiseQualityParam { get; set; } = new ParamBaseClass();

        [XmlElement(ElementName = "GrayvalueMaterial1QualityParam")]
        public ParamBaseClass GrayvalueMaterial1QualityParam { get; set; } = new ParamBaseClass();

        #endregion
    }
}
