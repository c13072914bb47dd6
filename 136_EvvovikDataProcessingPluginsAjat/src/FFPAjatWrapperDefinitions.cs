/*
 * Plain settings classes exchanged as XML, each a bag of public properties. For most of them the
 * XmlRoot name carries an FFPAjatWrapper prefix and differs from the class name, so changing an
 * ElementName changes the stored format while renaming a class does not. Enum-typed members come
 * from FFPAjatWrapperDefinitions in the base definitions namespace through the alias.
 * AjatMaskedLine is the only composite, nesting a rectangle and a limit function that its
 * constructor creates.
 */
using Evvovik.DataProcessing.Base.Definitions;
using System;
using System.Xml.Serialization;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperConsistencyCheckSettings")]
    public class AjatConsistencyCheckSettings
    {
        public float AbsCutOffPerc { get; set; }
        public FFPAjatWrapperDefinitions.AjatCheckConsistencyWrapper CheckConsistency { get; set; }
        public float StdMult { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperLimitFunction")]
    public class AjatLimitFunction
    {
        /// <summary>
        /// Length is stored separately from Max_lim and Min_lim; nothing in this class derives one
        /// from the other or sizes the arrays.
        /// </summary>
        public int Length { get; set; }
        public float[] Max_lim { get; set; }
        public float[] Min_lim { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperLinearizationSettings")]
    public class AjatLinearizationSettings
    {
        public FFPAjatWrapperDefinitions.AjatGapLinearizationMethodWrapper GapLinearizationMethod { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperMaskedLine")]
    public class AjatMaskedLine
    {
        /// <summary>
        /// Creating both nested objects keeps MaskedLinePixelCoordinates and LimitFunction non-null
        /// on a new instance, so callers can set their members directly.
        /// </summary>
        public AjatMaskedLine()
        {
            MaskedLinePixelCoordinates = new AjatRectangleParams();
            LimitFunction = new AjatLimitFunction();
        }

        public float EdgePerc { get; set; }
        public AjatLimitFunction LimitFunction { get; set; }
        public AjatRectangleParams MaskedLinePixelCoordinates { get; set; }
        public FFPAjatWrapperDefinitions.AjatMaskedLineTypeWrapper MaskedLineType { get; set; }
        public float LimiterMin { get; set; }
        public float LimiterMax { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperNormalizationSettings")]
    public class AjatNormalizationSettings
    {
        public FFPAjatWrapperDefinitions.AjatGapFillingOption GapFillingOption { get; set; }
        public FFPAjatWrapperDefinitions.AjatGapCorrectionMethodWrapper GapCorrectionMethod { get; set; }
        public FFPAjatWrapperDefinitions.AjatImageTypeWrapper ImageType { get; set; }
        public int Lines2process { get; set; }
        public float LimiterMax { get; set; }
        public float LimiterMin { get; set; }
        public float EdgePerc { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperPreProcessingSettings")]
    public class AjatPreProcessingSettings
    {
        public FFPAjatWrapperDefinitions.AjatGapPreProcessingMethodWrapper GapPreProcessingMethod { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperRectangleParams")]
    public class AjatRectangleParams
    {
        /// <summary>
        /// Two X bounds and two Y bounds, stored without any ordering or range check.
        /// </summary>
        public int IX0 { get; set; }
        public int IX1 { get; set; }
        public int IY0 { get; set; }
        public int IY1 { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "FFPAjatWrapperXRayParams")]
    public class FFPAjatWrapperXRayParams
    {
        public float Current_mAValue { get; set; }
        public float Filter_mmCu { get; set; }
        public float Voltage_kVValue { get; set; }
    }
}
