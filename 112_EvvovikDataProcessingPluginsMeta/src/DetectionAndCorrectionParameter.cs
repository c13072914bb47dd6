using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.DetectionAndCorrection
{
    /// <summary>
    /// Serializable with XML root "Params"; the parameterless constructor below lets XmlSerializer
    /// create instances, after which stored values overwrite these defaults.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public partial class DetectionAndCorrectionParameter : BasicExtraDebugOutputParameter
    {
        /// <summary>
        /// Defaults to HD off and 54 kV extra slow, which gives the non-90 kV values and a
        /// second-grow fraction of 1.
        /// </summary>
        public DetectionAndCorrectionParameter()
            : this(false, P2K_EO_FCTID_TYPE.E_FC_54kV_EXTRA_SLOW)
        {
        }

        /// <summary>
        ///     Set default parameter
        /// </summary>
        /// <param name="hdOn">HD On</param>
        /// <param name="volArea">The volume area</param>
        public DetectionAndCorrectionParameter(bool hdOn, P2K_EO_FCTID_TYPE volArea)
        {
            // Only the 90 kV fast mode gets its own detection values; every other mode shares the
            // else branch.
            if (volArea == P2K_EO_FCTID_TYPE.E_FC_90kV_FAST)
            {
                MetalThreshold = 0.12F; /**< Lowered so we can still detect metal wires in bone with as little streaks as possible */
                SoftGrowRadiusmm = 2.0F; /**< Lowered to attack lower contrast streak */
                SoftGrowIntensityLimit = 0.5F; /**< Lowered to attack lower contrast streak */
                BackprojectMaskRadiusmm = 3.0F; /**< In mm, with directional filter, radius in row direction*/
                BackprojectMaskLimit = 0.3F; /**< lower limit, to avoid artifacts in low proj.value regions*/
                CalculateVoxelWeightsRadiusmm = 1.7160F; /**< In mm */
                MaxMetalSeedPercentage = 1.0F; /**< Limit number of metal seeds used for the algorithms, without HD a smaller value might be better */
            }
            else
            {
                MetalThreshold = 0.13F; /**< Lowered so we can still detect metal wires in bone with as little streaks as possible */
                SoftGrowRadiusmm = 1.144F; /**< Lowered to attack lower contrast streak */
                SoftGrowIntensityLimit = 0.7F; /**< Lowered to attack lower contrast streak */
                BackprojectMaskRadiusmm = 2.86F; /**< In mm, with directional filter, radius in row direction*/
                BackprojectMaskLimit = 0.3F; /**< lower limit, to avoid artifacts in low proj.value regions*/
                CalculateVoxelWeightsRadiusmm = 1.7160F; /**< In mm */
                MaxMetalSeedPercentage = 2.0F; /**< Limit number of metal seeds used for the algorithms, without HD a smaller value might be better */
            }

            // Runs after the voltage branch and sets the second-grow fraction independently of it,
            // so both blocks must stay; dropping either leaves fields at their type default.
            if (hdOn)
            {
                switch (volArea)
                {
                    case P2K_EO_FCTID_TYPE.E_FC_72kV_SLOW:
                        ProjectionPercentageForSecondGrow = 0.14F;
                        break;
                    case P2K_EO_FCTID_TYPE.E_FC_80kV_SLOW:
                        ProjectionPercentageForSecondGrow = 0.2F;
                        break;
                    case P2K_EO_FCTID_TYPE.E_FC_90kV_FAST:
                        ProjectionPercentageForSecondGrow = 0.37F;
                        break;
                    // Any mode not listed here, including the 54 kV extra slow default, takes
                    // 0.25.
                    default:
                        ProjectionPercentageForSecondGrow = 0.25F;
                        break;
                }
            }
            else
            {
                // Without HD every projection is used for the second grow (fraction 1), whatever
                // the scan mode.
                ProjectionPercentageForSecondGrow = 1F;
            }
        }
    }
}
