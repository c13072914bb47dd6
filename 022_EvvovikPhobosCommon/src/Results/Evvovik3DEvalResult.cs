/*
 * Adds three quality parameters, four regions, an image number and three slice positions to the
 * shared MTF result. The constructor passes the MTF data to DPEvalResult and stores everything
 * else unchecked, so any of these parameters or regions may be null. The private parameterless
 * constructor passes nulls to the base so XmlSerializer can create instances. Every property names
 * its XML element explicitly, which keeps the XML names fixed even if a property is renamed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Results
{
    /// <summary>
    /// Evaluation results for the Evvovik check, adding projection image, contrast and SNR quality
    /// values and their regions to the MTF data.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DPEvalResult))]
    public class Evvovik3DEvalResult : DPEvalResult
    {
        /// <summary>
        /// Arguments come in this order: the six base values, three quality parameters, four
        /// regions, the image number, then X, Y and Z. The regions share one type and the positions
        /// another, so swapped positional arguments still compile.
        /// </summary>
        public Evvovik3DEvalResult(ParamBaseClass mtf10QualityParam, ParamBaseClass mtf50QualityParam,
                                  List<double> mtf, List<double> frequency, byte[] tifImageBytes, RoiBaseClass mtfRoi, ParamBaseClass projImageQualityParam,
                                  ParamBaseClass contrastQualityParam, ParamBaseClass snrQualityParam, RoiBaseClass projImageRoi,
                                  RoiBaseClass contrastRoi1, RoiBaseClass contrastRoi2, RoiBaseClass snrRoi, int checkProjImageNo,
                                  double slicePosX, double slicePosY, double slicePosZ)
                                  : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        {
            ProjImageQualityParam = projImageQualityParam;
            ContrastQualityParam = contrastQualityParam;
            SnrQualityParam = snrQualityParam;
            ProjImageRoi = projImageRoi;
            ContrastRoi1 = contrastRoi1;
            ContrastRoi2 = contrastRoi2;
            SnrRoi = snrRoi;
            CheckProjImageNo = checkProjImageNo;
            SlicePosX = slicePosX;
            SlicePosY = slicePosY;
            SlicePosZ = slicePosZ;
        }

        private Evvovik3DEvalResult() : base(null, null, null, null, null, null)
        { }

        #region ------------------   PROPERTIES   ------------------
        [XmlElement(ElementName = "ProjImageQualityParam")]
        public ParamBaseClass ProjImageQualityParam { get; set; }

        [XmlElement(ElementName = "ContrastQualityParam")]
        public ParamBaseClass ContrastQualityParam { get; set; }

        [XmlElement(ElementName = "SnrQualityParam")]
        public ParamBaseClass SnrQualityParam { get; set; }

        [XmlElement(ElementName = "ProjImageRoi")]
        public RoiBaseClass ProjImageRoi { get; set; }

        [XmlElement(ElementName = "ContrastRoi1")]
        public RoiBaseClass ContrastRoi1 { get; set; }

        [XmlElement(ElementName = "ContrastRoi2")]
        public RoiBaseClass ContrastRoi2 { get; set; }

        [XmlElement(ElementName = "SnrRoi")]
        public RoiBaseClass SnrRoi { get; set; }

        /// <summary>
        /// The number and the three positions are value types, so they always appear in the XML, as
        /// 0 when an instance was never given them.
        /// </summary>
        [XmlElement(ElementName = "CheckProjImageNo")]
        public int CheckProjImageNo { get; set; }

        [XmlElement(ElementName = "SlicePosX")]
        public double SlicePosX { get; set; }

        [XmlElement(ElementName = "SlicePosY")]
        public double SlicePosY { get; set; }

        [XmlElement(ElementName = "SlicePosZ")]
        public double SlicePosZ { get; set; }


        #endregion
    }
}
