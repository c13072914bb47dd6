/*
 * Bundles four settings groups and a thread count for gap correction, serialized under a Params
 * root element. The constructor fills every group with defaults, so a new instance is complete.
 * InitParameterForService then mutates those existing group objects, changing part of the
 * normalization values and switching off the consistency check, so it only works after
 * construction.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "Params")]
    [Serializable]
    public class AjatGapCorrectorParameter
    {
        /// <summary>
        /// These are public fields, not properties; XmlSerializer still serializes them.
        /// </summary>
        public AjatPreProcessingSettings PreProcessingSettings;
        public AjatLinearizationSettings LinearizationSettings;
        public AjatNormalizationSettings NormalizationSettings;
        public AjatConsistencyCheckSettings ConsistencyCheckSettings;

        public AjatGapCorrectorParameter()
        {
            PreProcessingSettings = new AjatPreProcessingSettings
            {
                GapPreProcessingMethod = FFPAjatWrapperDefinitions.AjatGapPreProcessingMethodWrapper.AJAT_PPM_NONE
            };
            LinearizationSettings = new AjatLinearizationSettings
            {
                GapLinearizationMethod = FFPAjatWrapperDefinitions.AjatGapLinearizationMethodWrapper.AJAT_GLM_INTERPOLATE
            };
            NormalizationSettings = new AjatNormalizationSettings
            {
                GapFillingOption = FFPAjatWrapperDefinitions.AjatGapFillingOption.AJAT_GAPFILL_ON,
                GapCorrectionMethod = FFPAjatWrapperDefinitions.AjatGapCorrectionMethodWrapper.AJAT_GCM_METHOD1,
                ImageType = FFPAjatWrapperDefinitions.AjatImageTypeWrapper.AJAT_IT_NONLINEAR,
                Lines2process = 5,
                LimiterMin = 0.85f,
                LimiterMax = 1.15f,
                EdgePerc = 25.0f
            };
            ConsistencyCheckSettings = new AjatConsistencyCheckSettings
            {
                CheckConsistency = FFPAjatWrapperDefinitions.AjatCheckConsistencyWrapper.AJAT_COC_CHECK,
                AbsCutOffPerc = 0.015f,
                StdMult = 3.0f
            };
            NumberOfThreads = -1;
        }

        public void InitParameterForService()
        {            
            // Only these six values change: LimiterMin and LimiterMax widen from 0.85–1.15 to
            // 0.5–2.0, EdgePerc drops from 25.0 to 0.01, and Lines2process rises from 5 to 8.
            // Every other setting keeps its constructor default, and calling this twice gives the
            // same result.
            NormalizationSettings.ImageType = FFPAjatWrapperDefinitions.AjatImageTypeWrapper.AJAT_IT_LINEAR;
            NormalizationSettings.Lines2process = 8;
            NormalizationSettings.EdgePerc = 0.01f;
            NormalizationSettings.LimiterMin = 0.5f;
            NormalizationSettings.LimiterMax = 2.0f;
            ConsistencyCheckSettings.CheckConsistency = FFPAjatWrapperDefinitions.AjatCheckConsistencyWrapper.AJAT_COC_NONE;
        }

        public int NumberOfThreads { get; set; }
    }
}
