using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.DetectionAndCorrection
{
    /// <summary>
    /// XmlSerializer needs the public parameterless constructor, and the XML root element is named
    /// "Params".
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class DetectionAndCorrectionParameter
    {
        public DetectionAndCorrectionParameter()
        {
            this.MetalThreshold = 7.0f;
            // Radii ending in mm are in millimetres, not voxels.
            this.SoftGrowRadiusmm = 1.144f;
            this.SoftGrowIntensityLimit = 0.7f;
            this.BackprojectMaskRadiusmm = 2.860f;
            this.BackprojectMaskLimit = 0.3f;
            this.CalculateVoxelWeightsRadiusmm = 1.716f;
            this.ProjectionPercentageForSecondGrow = 1.0f;
            // A null DebugPath is written as a missing element, not an empty one.
            this.DebugPath = null;
        }

        /// <summary>
        /// hdOn only lowers the second-grow projection share from 1.0 to 0.1; every other value
        /// stays at the parameterless defaults set via this().
        /// </summary>
        public DetectionAndCorrectionParameter(bool hdOn)
            : this()
        {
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

        public string DebugPath { get; set; }
    }
}
