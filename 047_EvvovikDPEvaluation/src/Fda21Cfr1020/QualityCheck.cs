namespace Evvovik.DPEvaluation.Fda21Cfr1020
{
    using System;

    using global::Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
    using global::Evvovik.DPEvaluation.Fda21Cfr1020.InspectionImages;
    using global::Evvovik.DPEvaluation.Fda21Cfr1020.Steps;
    using global::Evvovik.DPEvaluation.Fda21Cfr1020.Summary;
    using global::Evvovik.Phobos.Common.DefinitionTypes;
    using global::Evvovik.Phobos.Common.Results;


    /// <summary>
    /// Represents the 21CFR1020 quality check.
    /// </summary>
    public sealed class QualityCheck
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualityCheck"/> class.
        /// </summary>
        /// <param name="volumeSize">Size of the volume.</param>
        /// <param name="configurationProvider">The configuration provider.</param>
        /// <param name="inspectionImageProvider">The inspection image provider.</param>
        /// <param name="fda21Cfr1020Steps">The fda21 CFR1020 steps.</param>
        /// <param name="summary">The summary.</param>
        /// <exception cref="NotSupportedException">Will be thrown if a <paramref name="volumeSize"/> is unsupported.</exception>
        public QualityCheck(
            VolumeSize volumeSize,
            IConfigurationProvider configurationProvider = null,
            IInspectionImageProvider inspectionImageProvider = null,
            I21CFR1020Steps fda21Cfr1020Steps = null,
            IQualityCheckSummary summary = null)
        {
            this.Configuration = configurationProvider ?? new ConfigurationProvider();
            this.InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
            // Only the steps receive the constructor's volumeSize. Settings below are chosen from
            // exposureData.VolumeSize on each call.
            this.Fda21Cfr1020Steps = fda21Cfr1020Steps ?? new Fda21Cfr1020Steps(volumeSize);
            this.Summary = summary ?? new QualityCheckCheckSummary();
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        private IConfigurationProvider Configuration { get; }

        /// <summary>
        /// Gets the inspection image.
        /// </summary>
        /// <value>
        /// The inspection image.
        /// </value>
        private IInspectionImageProvider InspectionImage { get; }

        /// <summary>
        /// Gets the fda21 CFR1020 steps.
        /// </summary>
        /// <value>
        /// The fda21 CFR1020 steps.
        /// </value>
        private I21CFR1020Steps Fda21Cfr1020Steps { get; }

        /// <summary>
        /// Gets the summary.
        /// </summary>
        /// <value>
        /// The summary.
        /// </value>
        private IQualityCheckSummary Summary { get; }

        /// <summary>
        /// Calculates the quality check.
        /// </summary>
        /// <param name="exposureData">The exposure data.</param>
        /// <returns>
        /// The quality check results.
        /// </returns>
        /// <exception cref="ArgumentNullException">Will be thrown if <paramref name="exposureData"/> is <c>null</c>.</exception>
        public Cfr3DEvalResults CalculateQualityCheck(ExposureData exposureData)
        {
            if (exposureData == null)
            {
                // Null is rejected before any step runs, so nothing is logged for a missing input.
                throw new ArgumentNullException(nameof(exposureData));
            }

            var stepSettings = this.Configuration.GetEvvovikStepsSettingsFor(exposureData.VolumeSize);
            // The steps must run before the inspection images, because the images reuse the
            // sagittal slice from the steps result.
            var evaluationStepsResult = this.Fda21Cfr1020Steps.Execute(exposureData, stepSettings);

            var inspectionImageSettings = this.Configuration.GetInspectionImageSettings(exposureData.VolumeSize);
            var inspectionImages = this.InspectionImage.CreateSerializedInspectionImages(exposureData, evaluationStepsResult.Slices, inspectionImageSettings);

            // now collect the results
            this.Summary.LogQualityParameters(evaluationStepsResult);
            // Quality parameters are logged before step validity, and both are logged before the
            // result is built.
            this.Summary.LogStepsSummary(evaluationStepsResult);
            // MeanReferenceMaterial2 is logged above but is not copied into the returned results.
            return new Cfr3DEvalResults(
                           evaluationStepsResult.ModulationTransferFunction.ModulationTransferFunction10,
                           evaluationStepsResult.ModulationTransferFunction.ModulationTransferFunction50,
                           evaluationStepsResult.ModulationTransferFunction.Curve,
                           evaluationStepsResult.ModulationTransferFunction.Frequencies,
                           inspectionImages,
                           evaluationStepsResult.RegionsOfInterest.ModulationTransferFunction10)
                       {
                           ContrastScaleQualityParam = evaluationStepsResult.ContrastScaleAndNoise.ContrastScale,
                           NoiseQualityParam = evaluationStepsResult.ContrastScaleAndNoise.Noise,
                           GrayvalueMaterial1QualityParam = evaluationStepsResult.MeanReferenceMaterial.MeanReferenceMaterial1,
                       };
        }
    }
}
