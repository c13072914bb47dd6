using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio.Constancy;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction.Constancy;
using System;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    /// The constancy steps.
    /// </summary>
    /// <seealso cref="IConstancySteps" />
    public sealed class ConstancySteps : IConstancySteps
    {
        /// <summary>
        /// Gets the axial slicing step.
        /// </summary>
        /// <value>
        /// The axial slicing step.
        /// </value>
        private IAxialSlicingStep AxialSlicingStep { get; }

        /// <summary>
        /// Gets the rois detection step.
        /// </summary>
        /// <value>
        /// The rois detection step.
        /// </value>
        private IRoiDetectionStep RoiDetectionStep { get; }

        /// <summary>
        /// Gets the modulation transfer function step.
        /// </summary>
        /// <value>
        /// The modulation transfer function step.
        /// </value>
        private IModulationTransferFunctionStep ModulationTransferFunctionStep { get; }

        /// <summary>
        /// Gets the constrast-to-noise-ratio measurement step.
        /// </summary>
        /// <value>
        /// The constrast-to-noise-ratio measurement step.
        /// </value>
        private IContrastToNoiseRatioStep ContrastToNoiseRatioStep { get; }

        /// <summary>
        /// Gets the homogeneity indicator step.
        /// </summary>
        /// <value>
        /// The homogeneity indicator step.
        /// </value>
        private IHomogeneityStep HomogeneityStep { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstancySteps" /> class.
        /// </summary>
        /// <param name="axialSlicingStep">The axial slicing step.</param>
        /// <param name="roiDetectionStep">The region of interest detection step.</param>
        /// <param name="modulationTransferFunctionStep">The modulation transfer function step.</param>
        /// <param name="contrastToNoiseRatioStep">The constrast to noise ratio  step.</param>
        /// <param name="homogeneityStep">The homogeneity indicator step.</param>
        public ConstancySteps(IAxialSlicingStep axialSlicingStep = null, IRoiDetectionStep roiDetectionStep = null, IModulationTransferFunctionStep modulationTransferFunctionStep = null, IContrastToNoiseRatioStep contrastToNoiseRatioStep = null, IHomogeneityStep homogeneityStep = null)
        {
            AxialSlicingStep = axialSlicingStep ?? new AxialSlicingStep();
            RoiDetectionStep = roiDetectionStep ?? new RoiDetectionStep();
            ModulationTransferFunctionStep = modulationTransferFunctionStep ?? new ModulationTransferFunctionStep();
            ContrastToNoiseRatioStep = contrastToNoiseRatioStep ?? new ContrastToNoiseRatioStep();
            HomogeneityStep = homogeneityStep ?? new HomogeneityStep();
        }

        /// <summary>
        /// Executes the constancy check with the given volume size dependant parameters.
        /// </summary>
        /// <typeparam name="T">The exposure data data type.</typeparam>
        /// <param name="exposureData">The exposure data.</param>
        /// <param name="previousCheckResult">The previous acceptance check results.</param>
        /// <param name="settings">The acceptance steps settings.</param>
        /// <returns>
        ///     The single constancy check result.
        /// </returns>
        public ConstancyStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, AcceptanceStepsParam previousCheckResult, IStepsSettings settings) where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            // Fresh defaults per run, so quality parameter objects are never shared between runs.
            var qualityParameterDefaults = new QualityParameterDefaults();

            // Slicing must come first; every later step reads one of its slices.
            var axialSlicingResult = AxialSlicingStep.ComputeAxialVolumeSlices(
                exposureData.RotatedVolume,
                exposureData.StructureElementOffsetZ,
                settings.SlicePositions.AxialSlicePositionZ,
                settings.SlicePositions.HomogeneityAxialSlicePositionZ);

            // Needs both the axial and averaged axial slices; its regions feed MTF, CNR and
            // homogeneity.
            var detectedRois = RoiDetectionStep.DetectDinRegionsOfInterest(axialSlicingResult.Axial, axialSlicingResult.AveragedAxial,
                (settings.VolumeSizeDependant.VolumeSize, settings.VolumeSizeDependant.NumberOfPixelsToCrop, settings.VolumeSizeDependant.VolumeDiameter), settings.MtfThreshold);

            // MTF is compared against the previous acceptance MTF result within the detected
            // region.
            var mtfResult = ModulationTransferFunctionStep.ComputeModulationTransferFunction(axialSlicingResult.Axial,
                (previousCheckResult.ModulationTransferFunction, detectedRois.ModulationTransferFunction),qualityParameterDefaults.ModulationTransferFunction10(),qualityParameterDefaults.ModulationTransferFunction50(), settings.RenderRegionsOfInterest);

            var cnrResult = ContrastToNoiseRatioStep.ComputeContrastToNoiseRatio(axialSlicingResult.AveragedAxial,
                (previousCheckResult.ContrastToNoiseRatio, detectedRois.ContrastToNoiseRatio), qualityParameterDefaults.ContrastToNoiseRatio(), settings.RenderRegionsOfInterest);

            // Depends on the CNR optimal contrast, so it must follow the CNR step.
            var homogeneityResult = HomogeneityStep.ComputeHomogeneityIndicator(axialSlicingResult.HomogeneityAxial,
                (cnrResult.OptimalContrast, detectedRois.Homogeneity), settings.RenderRegionsOfInterest);

            // No dose step runs here, so DoseConstancy in the result is null.
            return new ConstancyStepsResult<float>(detectedRois, mtfResult, homogeneityResult, cnrResult, axialSlicingResult);
        }
    }
}
