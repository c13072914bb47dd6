/*
 * Base result shared by the evaluation result types: two MTF quality parameters, the MTF and
 * frequency lists, the region and the image bytes. The constructor stores every argument as given,
 * null included, which the derived parameterless constructors rely on when they pass six nulls.
 * TifImageBytes is excluded from XML, so a deserialized result has it null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Results
{
    [Serializable]
    public class DPEvalResult
    {
        #region ------------------   CONSTRUCTORS   ------------------

        public DPEvalResult(
                ParamBaseClass mtf10QualityParam,
                ParamBaseClass mtf50QualityParam,
                List<double> mtf,
                List<double> frequency,
                byte[] tifImageBytes,
                RoiBaseClass mtfRoi)
        {
            Mtf10QualityParam = mtf10QualityParam;
            Mtf50QualityParam = mtf50QualityParam;
            Mtf = mtf;
            Frequency = frequency;
            TifImageBytes = tifImageBytes;
            MtfRoi = mtfRoi;
        }

        #endregion ------------------   CONSTRUCTORS   ------------------

        #region ------------------   PROPERTIES   ------------------

        [XmlElement(ElementName = "Mtf10QualityParam")]
        public ParamBaseClass Mtf10QualityParam { get; set; }

        [XmlElement(ElementName = "Mtf50QualityParam")]
        public ParamBaseClass Mtf50QualityParam { get; set; }

        /// <summary>
        /// XmlArray with an XmlArrayItem of the same name writes a wrapper with one child per
        /// entry: two values give
        /// &lt;Mtf&gt;&lt;Mtf&gt;1&lt;/Mtf&gt;&lt;Mtf&gt;0.5&lt;/Mtf&gt;&lt;/Mtf&gt;. A null list
        /// writes nothing.
        /// </summary>
        [XmlArray(ElementName = "Mtf")]
        [XmlArrayItem(typeof(double), ElementName = "Mtf")]
        public List<double> Mtf { get; set; }

        [XmlArray(ElementName = "Frequency")]
        [XmlArrayItem(typeof(double), ElementName = "Frequency")]
        public List<double> Frequency { get; set; }

        /// <summary>
        /// Do not serialize
        /// </summary>
        [XmlIgnore]
        public byte[] TifImageBytes { get; set; }

        [XmlElement(ElementName = "MtfRoi")]
        public RoiBaseClass MtfRoi { get; set; }

        #endregion ------------------   PROPERTIES   ------------------
    }
}
