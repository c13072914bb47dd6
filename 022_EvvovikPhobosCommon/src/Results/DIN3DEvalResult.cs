/*
 * Extends the shared MTF result with CNR, homogeneity, dose, acceptance and spatial resolution
 * quality parameters, their regions, an image number and two slice positions. Three public
 * constructors accept different subsets. Each hands the MTF data to DPEvalResult unchecked, then
 * throws ArgumentNullException for the first null required argument in assignment order.
 * Parameters a constructor does not take stay null. With no XmlElement attributes here,
 * XmlSerializer writes each property under its own name and omits null ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Results
{
    [Serializable]
    [XmlInclude(typeof(DPEvalResult))]
    public sealed class DIN3DEvalResult : DPEvalResult
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; every reference property starts null and
        /// the numbers start at 0.
        /// </summary>
        private DIN3DEvalResult() : base(null, null, null, null, null, null)
        { }

        #region ------------------   CONSTRUCTORS   ------------------

        /// <summary>
        /// This is the fullest overload, with 23 arguments. Here frequency comes early and mtf
        /// comes after isoCenterDoseQualityParam; both are List&lt;double&gt;, so swapping them
        /// compiles without error.
        /// </summary>
        public DIN3DEvalResult(
                ParamBaseClass acceptanceIndicatorQualityParam,
                int checkProjImageNo,
                ParamBaseClass cnrQualityParam,
                RoiBaseClass cnrRoi1,
                RoiBaseClass cnrRoi2,
                ParamBaseClass doseReproducibilityQualityParam,
                List<double> frequency,
                ParamBaseClass homogeneityQualityParam,
                RoiBaseClass homogeneityRoiCenter,
                RoiBaseClass homogeneityRoiDown,
                RoiBaseClass homogeneityRoiLeft,
                RoiBaseClass homogeneityRoiRight,
                RoiBaseClass homogeneityRoiUp,
                ParamBaseClass isoCenterDoseQualityParam,
                List<double> mtf,
                ParamBaseClass mtf10QualityParam,
                ParamBaseClass mtf50QualityParam,
                RoiBaseClass mtfRoi,
                double slicePosZ,
                double slicePosZHomogeneity,
                ParamBaseClass spatialResolutionQualityParam,
                RoiBaseClass kernelRoi,
                byte[] tifImageBytes)
                : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        {
            // These checks run after the base constructor has already stored the MTF data. When
            // several arguments are null, the exception names acceptanceIndicatorQualityParam.
            AcceptanceIndicatorQualityParam = acceptanceIndicatorQualityParam ?? throw new ArgumentNullException(nameof(acceptanceIndicatorQualityParam));
            // checkProjImageNo is stored without a range check, so 0 and negative values are
            // accepted.
            CheckProjImageNo = checkProjImageNo;
            CNR_ROI_1 = cnrRoi1 ?? throw new ArgumentNullException(nameof(cnrRoi1));
            CNR_ROI_2 = cnrRoi2 ?? throw new ArgumentNullException(nameof(cnrRoi2));
            CNRQualityParam = cnrQualityParam ?? throw new ArgumentNullException(nameof(cnrQualityParam));
            DoseReproducibilityQualityParam = doseReproducibilityQualityParam ?? throw new ArgumentNullException(nameof(doseReproducibilityQualityParam));
            HomogeneityQualityParam = homogeneityQualityParam ?? throw new ArgumentNullException(nameof(homogeneityQualityParam));
            Homogeneity_ROI_center = homogeneityRoiCenter ?? throw new ArgumentNullException(nameof(homogeneityRoiCenter));
            Homogeneity_ROI_down = homogeneityRoiDown ?? throw new ArgumentNullException(nameof(homogeneityRoiDown));
            Homogeneity_ROI_left = homogeneityRoiLeft ?? throw new ArgumentNullException(nameof(homogeneityRoiLeft));
            Homogeneity_ROI_right = homogeneityRoiRight ?? throw new ArgumentNullException(nameof(homogeneityRoiRight));
            Homogeneity_ROI_up = homogeneityRoiUp ?? throw new ArgumentNullException(nameof(homogeneityRoiUp));
            IsoCenterDoseQualityParam = isoCenterDoseQualityParam ?? throw new ArgumentNullException(nameof(isoCenterDoseQualityParam));
            SlicePosZ = slicePosZ;
            SlicePosZ_Homogeneity = slicePosZHomogeneity;
            SpatialResolutionQualityParam = spatialResolutionQualityParam ?? throw new ArgumentNullException(nameof(spatialResolutionQualityParam));
            // kernelRoi, like the base arguments, is stored without a null check in every
            // overload, so Kernel_ROI may be null.
            Kernel_ROI = kernelRoi;
        }

        /// <summary>
        /// This 19-argument overload takes no acceptance indicator, dose reproducibility,
        /// iso-center dose or spatial resolution parameters, and those four properties stay null.
        /// The differing argument counts (23, 19, 21) keep positional overload resolution
        /// unambiguous.
        /// </summary>
        public DIN3DEvalResult(
                int checkProjImageNo,
                ParamBaseClass cnrQualityParam,
                RoiBaseClass cnrRoi1,
                RoiBaseClass cnrRoi2,
                ParamBaseClass homogeneityQualityParam,
                RoiBaseClass homogeneityRoiCenter,
                RoiBaseClass homogeneityRoiDown,
                RoiBaseClass homogeneityRoiLeft,
                RoiBaseClass homogeneityRoiRight,
                RoiBaseClass homogeneityRoiUp,
                List<double> mtf,
                List<double> frequency,
                ParamBaseClass mtf10QualityParam,
                ParamBaseClass mtf50QualityParam,
                RoiBaseClass mtfRoi,
                double slicePosZ,
                double slicePosZHomogeneity,
                RoiBaseClass kernelRoi,
                byte[] tifImageBytes)
                : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        {
            // Same checks as the full overload minus the omitted parameters; when several are
            // null, cnrRoi1 is reported first.
            CheckProjImageNo = checkProjImageNo;
            CNR_ROI_1 = cnrRoi1 ?? throw new ArgumentNullException(nameof(cnrRoi1));
            CNR_ROI_2 = cnrRoi2 ?? throw new ArgumentNullException(nameof(cnrRoi2));
            CNRQualityParam = cnrQualityParam ?? throw new ArgumentNullException(nameof(cnrQualityParam));
            HomogeneityQualityParam = homogeneityQualityParam ?? throw new ArgumentNullException(nameof(homogeneityQualityParam));
            Homogeneity_ROI_center = homogeneityRoiCenter ?? throw new ArgumentNullException(nameof(homogeneityRoiCenter));
            Homogeneity_ROI_down = homogeneityRoiDown ?? throw new ArgumentNullException(nameof(homogeneityRoiDown));
            Homogeneity_ROI_left = homogeneityRoiLeft ?? throw new ArgumentNullException(nameof(homogeneityRoiLeft));
            Homogeneity_ROI_right = homogeneityRoiRight ?? throw new ArgumentNullException(nameof(homogeneityRoiRight));
            Homogeneity_ROI_up = homogeneityRoiUp ?? throw new ArgumentNullException(nameof(homogeneityRoiUp));
            SlicePosZ = slicePosZ;
            SlicePosZ_Homogeneity = slicePosZHomogeneity;
            Kernel_ROI = kernelRoi;
        }

        /// <summary>
        /// This 21-argument overload adds dose reproducibility and iso-center dose to the previous
        /// one, while AcceptanceIndicatorQualityParam and SpatialResolutionQualityParam stay null.
        /// Here mtf precedes frequency, the reverse of the full overload's order.
        /// </summary>
        public DIN3DEvalResult(
            int checkProjImageNo,
            ParamBaseClass cnrQualityParam,
            RoiBaseClass cnrRoi1,
            RoiBaseClass cnrRoi2,
            ParamBaseClass doseReproducibilityQualityParam,
            ParamBaseClass homogeneityQualityParam,
            RoiBaseClass homogeneityRoiCenter,
            RoiBaseClass homogeneityRoiDown,
            RoiBaseClass homogeneityRoiLeft,
            RoiBaseClass homogeneityRoiRight,
            RoiBaseClass homogeneityRoiUp,
            ParamBaseClass isoCenterDoseQualityParam,
            List<double> mtf,
            List<double> frequency,
            ParamBaseClass mtf10QualityParam,
            ParamBaseClass mtf50QualityParam,
            RoiBaseClass mtfRoi,
            double slicePosZ,
            double slicePosZHomogeneity,
            RoiBaseClass kernelRoi,
            byte[] tifImageBytes)
            : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        {
            CheckProjImageNo = checkProjImageNo;
            CNR_ROI_1 = cnrRoi1 ?? throw new ArgumentNullException(nameof(cnrRoi1));
            CNR_ROI_2 = cnrRoi2 ?? throw new ArgumentNullException(nameof(cnrRoi2));
            CNRQualityParam = cnrQualityParam ?? throw new ArgumentNullException(nameof(cnrQualityParam));
            DoseReproducibilityQualityParam = doseReproducibilityQualityParam ?? throw new ArgumentNullException(nameof(doseReproducibilityQualityParam));
            HomogeneityQualityParam = homogeneityQualityParam ?? throw new ArgumentNullException(nameof(homogeneityQualityParam));
            Homogeneity_ROI_center = homogeneityRoiCenter ?? throw new ArgumentNullException(nameof(homogeneityRoiCenter));
            Homogeneity_ROI_down = homogeneityRoiDown ?? throw new ArgumentNullException(nameof(homogeneityRoiDown));
            Homogeneity_ROI_left = homogeneityRoiLeft ?? throw new ArgumentNullException(nameof(homogeneityRoiLeft));
            Homogeneity_ROI_right = homogeneityRoiRight ?? throw new ArgumentNullException(nameof(homogeneityRoiRight));
            Homogeneity_ROI_up = homogeneityRoiUp ?? throw new ArgumentNullException(nameof(homogeneityRoiUp));
            IsoCenterDoseQualityParam = isoCenterDoseQualityParam ?? throw new ArgumentNullException(nameof(isoCenterDoseQualityParam));
            SlicePosZ = slicePosZ;
            SlicePosZ_Homogeneity = slicePosZHomogeneity;
            Kernel_ROI = kernelRoi;
        }

        #endregion ------------------   CONSTRUCTORS   ------------------

        #region ------------------   PROPERTIES   ------------------
        /// <summary>
        /// The setters do not repeat the constructors' null checks, so any property can be set to
        /// null afterwards.
        /// </summary>
        public ParamBaseClass AcceptanceIndicatorQualityParam { get; set; }

        /// <summary>
        /// CheckProjImageNo and both slice positions are value types, so they always appear in the
        /// XML, even when 0.
        /// </summary>
        public int CheckProjImageNo { get; set; }

        /// <summary>
        /// CNRQualityParam and the two CNR regions are required in every public overload.
        /// </summary>
        public ParamBaseClass CNRQualityParam { get; set; }

        public RoiBaseClass CNR_ROI_1 { get; set; }

        public RoiBaseClass CNR_ROI_2 { get; set; }

        /// <summary>
        /// Set only by the full and 21-argument overloads, like IsoCenterDoseQualityParam.
        /// </summary>
        public ParamBaseClass DoseReproducibilityQualityParam { get; set; }

        public ParamBaseClass HomogeneityQualityParam { get; set; }

        /// <summary>
        /// The five homogeneity regions are required in every public overload.
        /// </summary>
        public RoiBaseClass Homogeneity_ROI_center { get; set; }

        public RoiBaseClass Homogeneity_ROI_down { get; set; }

        public RoiBaseClass Homogeneity_ROI_left { get; set; }

        public RoiBaseClass Homogeneity_ROI_right { get; set; }

        public RoiBaseClass Homogeneity_ROI_up { get; set; }

        public ParamBaseClass IsoCenterDoseQualityParam { get; set; }

        public double SlicePosZ { get; set; }

        public double SlicePosZ_Homogeneity { get; set; }

        /// <summary>
        /// Set only by the full overload; otherwise it is null and left out of the XML.
        /// </summary>
        public ParamBaseClass SpatialResolutionQualityParam { get; set; }

        /// <summary>
        /// The XML element name comes from the property name, so renaming this property changes the
        /// XML format, unlike the attributed properties of DPEvalResult.
        /// </summary>
        public RoiBaseClass Kernel_ROI { get; set; }

        #endregion ------------------   PROPERTIES   ------------------
    }
}
