using System;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio.Constancy;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction.Constancy;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
	/// <summary>
	///     The yearly constancy steps.
	/// </summary>
	/// <seealso cref="IYearlyConstancySteps" />
	public sealed class YearlyConstancySteps : IYearlyConstancySteps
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
        /// Gets the disc dose constancy measurement step.
        /// </summary>
        /// <value>
        /// The disc dose constancy measurement step.
        /// </value>
        private IDoseConstancyStep DoseConstancyStep { get; }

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
        /// Initializes a new instance of the <see cref="YearlyConstancySteps" /> class.
        /// </summary>
        /// <param name="axialSlicingStep">The axial slicing step.</param>
        /// <param name="roiDetectionStep">The region of interest detection step.</param>
        /// <param name="doseConstancyStep">The dose constancy step.</param>
        /// <param name="modulationTransferFunctionStep">The modulation transfer function step.</param>
        /// <param name="contrastToNoiseRatioStep">The constrast to noise ratio  step.</param>
        /// <param name="homogeneityStep">The homogeneity indicator step.</param>
        public YearlyConstancySteps(IAxialSlicingStep axialSlicingStep = null, IRoiDetectionStep roiDetectionStep = null, IDoseConstancyStep doseConstancyStep = null, IModulationTransferFunctionStep modulationTransferFunctionStep = null, IContrastToNoiseRatioStep contrastToNoiseRatioStep = null, IHomogeneityStep homogeneityStep = null)
        {
            // Steps not injected default to concrete implementations, so tests can replace single
            // steps.
            AxialSlicingStep = axialSlicingStep ?? new AxialSlicingStep();
            RoiDetectionStep = roiDetectionStep ?? new RoiDetectionStep();
            DoseConstancyStep = doseConstancyStep ?? new DoseConstancyStep();
            ModulationTransferFunctionStep = modulationTransferFunctionStep ?? new ModulationTransferFunctionStep();
            ContrastToNoiseRatioStep = contrastToNoiseRatioStep ?? new ContrastToNoiseRatioStep();
            HomogeneityStep = homogeneityStep ?? new HomogeneityStep();
        }

		/// <summary>
		///     Executes the constancy check with the given volume size dependant parameters.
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
            // A new defaults set per run gives this run its own quality parameter instances.
            var qualityParameterDefaults = new QualityParameterDefaults();

            // Slicing runs first because ROI detection, MTF, CNR and homogeneity all read its
            // slices.
            var axialSlicingResult = AxialSlicingStep.ComputeAxialVolumeSlices(
				exposureData.RotatedVolume,
				exposureData.StructureElementOffsetZ,
				settings.SlicePositions.AxialSlicePositionZ,
				settings.SlicePositions.HomogeneityAxialSlicePositionZ);

            // ROI detection must run before MTF, CNR and homogeneity, which take the detected
            // regions.
            var detectedRois = RoiDetectionStep.DetectDinRegionsOfInterest(axialSlicingResult.Axial, axialSlicingResult.AveragedAxial,
                (settings.VolumeSizeDependant.VolumeSize, settings.VolumeSizeDependant.NumberOfPixelsToCrop, settings.VolumeSizeDependant.VolumeDiameter), settings.MtfThreshold);

            // Dose constancy is compared with the previous acceptance dose reproducibility and
            // uses the fixed geometry plus the volume diameter.
            var doseConstancyResult = DoseConstancyStep.ComputeYearlyDoseConstancy(exposureData.MeanMeasuredDose, previousCheckResult.DoseReproducibility, settings.FocusDetectorDistance, 
                settings.FocusRotationCenterDistance, settings.RadiatedDetectorWidth, settings.VolumeSizeDependant.VolumeDiameter);

            var mtfResult = ModulationTransferFunctionStep.ComputeModulationTransferFunction(axialSlicingResult.Axial, 
                (previousCheckResult.ModulationTransferFunction, detectedRois.ModulationTransferFunction), qualityParameterDefaults.ModulationTransferFunction10(), qualityParameterDefaults.ModulationTransferFunction50(), settings.RenderRegionsOfInterest);

            // CNR uses the averaged axial slice, while MTF uses the single axial slice.
            var cnrResult =  ContrastToNoiseRatioStep.ComputeContrastToNoiseRatio(axialSlicingResult.AveragedAxial, 
                (previousCheckResult.ContrastToNoiseRatio, detectedRois.ContrastToNoiseRatio), qualityParameterDefaults.ContrastToNoiseRatio(), settings.RenderRegionsOfInterest);

            // Homogeneity needs the optimal contrast from CNR, so it must run after the CNR step.
            var homogeneityResult = HomogeneityStep.ComputeHomogeneityIndicator(axialSlicingResult.HomogeneityAxial,
                (cnrResult.OptimalContrast, detectedRois.Homogeneity), settings.RenderRegionsOfInterest);

            // Unlike the regular constancy check, this result includes the dose constancy value.
            return new ConstancyStepsResult<float>(detectedRois, mtfResult, homogeneityResult, cnrResult, axialSlicingResult, doseConstancyResult);
        }
    }
}
