/*
 * Holds metal-artifact detection and correction settings as public float properties plus a debug
 * path string; the hdOn constructor runs the parameterless constructor first, then may replace one
 * value.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.DetectionAndCorrection
{
    public partial class DetectionAndCorrectionParameter
    {
        public DetectionAndCorrectionParameter(bool hdOn)
            : this()
        {
            // When hdOn is false, every property keeps what the chained parameterless constructor
            // set; when true, only ProjectionPercentageForSecondGrow changes, to 0.1.
            if (hdOn)
            {
                this.ProjectionPercentageForSecondGrow = 0.1f;
            }
        }

        public float MetalThreshold { get; set; }

        public float SoftGrowRadiusmm { get; set; }

        public float SoftGrowIntensityLimit { get; set; }

        public float BackprojectMaskRadiusmm { get; set; }

        public float BackprojectMaskLimit { get; set; }

        public float CalculateVoxelWeightsRadiusmm { get; set; }

        public float ProjectionPercentageForSecondGrow { get; set; }

        public float MaxMetalSeedPercentage { get; set; }

        public string DebugPath { get; set; }
    }
}
