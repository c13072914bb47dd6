/*
 * Runs the full acceptance evaluation of one exposure by chaining eight measurement steps and
 * bundling their results. Slicing comes first because its raw, averaged and homogeneity slices
 * feed the later steps. Region detection then supplies the regions used by length measurement,
 * MTF, CNR and homogeneity. Dose reproducibility depends only on the measured dose and geometry.
 * The acceptance indicator combines that step's rotation-center dose with MTF50 and CNR, which are
 * read with GetValueOrDefault, so a missing value arrives as zero and lands in that step's
 * zero-input branches.
 */
using System;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    /// The steps are set once in the constructor and held behind their interfaces; Execute keeps no
    /// other state between runs.
    /// </summary>
    public sealed class AcceptanceSteps : IAcceptanceSteps
    {
        // We can't define default values for base classes, but we need some affordance for discoverability
        public AcceptanceSteps(
            IAxialSlicingStep axialSlicingStep = null,
            IRoiDetectionStep roiDetectionStep = null,
            IDoseReproducibilityStep doseReproducibilityStep = null,
            ILengthMeasurementStep lengthMeasurementStep = null,
            IModulationTransferFunctionStep modulationTransferFunctionStep = null,
            IContrastToNoiseRatioStep contrastToNoiseRatioStep = null,
            IAcceptanceIndicatorStep acceptanceIndicatorStep = null,
            IHomogeneityStep homogeneityStep = null)
        {
            // Each null argument is replaced by the concrete default step, so constructing with no
            // arguments gives the standard pipeline.
            AxialSlicingStep = axialSlicingStep ?? new AxialSlicingStep();
            RoiDetectionStep = roiDetectionStep ?? new RoiDetectionStep();
            DoseReproducibilityStep = doseReproducibilityStep ?? new DoseReproducibilityStep();
            LengthMeasurementStep = lengthMeasurementStep ?? new LengthMeasurementStep();
            ModulationTransferFunctionStep = modulationTransferFunctionStep ?? new ModulationTransferFunctionStep();
            ContrastToNoiseRatioStep = contrastToNoiseRatioStep ?? new ContrastToNoiseRatioStep();
            AcceptanceIndicatorStep = acceptanceIndicatorStep ?? new AcceptanceIndicatorStep();
            HomogeneityStep = homogeneityStep ?? new HomogeneityStep();
        }


        private IAxialSlicingStep AxialSlicingStep { get; }
        private IRoiDetectionStep RoiDetectionStep { get; }
        private IDoseReproducibilityStep DoseReproducibilityStep { get; }
        private ILengthMeasurementStep LengthMeasurementStep { get; }
        private IModulationTransferFunctionStep ModulationTransferFunctionStep { get; }
        private IContrastToNoiseRatioStep ContrastToNoiseRatioStep { get; }
        private IAcceptanceIndicatorStep AcceptanceIndicatorStep { get; }
        private IHomogeneityStep HomogeneityStep { get; }


        /// <summary>
        /// The method is generic over the voxel type of the input volume, but the result is always
        /// built over float, matching the float slices the slicing step returns.
        /// </summary>
        public AcceptanceStepsResult<float> Execute<T>(
            IStepsExposureData<T> exposureData,
            IStepsSettings settings)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            // The reference limits for spatial resolution, MTF10, MTF50 and CNR come from this new
            // QualityParameterDefaults, not from any defaults injected into the individual steps.
            var defaults = new QualityParameterDefaults();
            // generic volume slicing
            var axialSlicingResult =
                AxialSlicingStep.ComputeAxialVolumeSlices(
                    exposureData.RotatedVolume,
                    exposureData.StructureElementOffsetZ,
                    settings.SlicePositions.AxialSlicePositionZ,
                    settings.SlicePositions.HomogeneityAxialSlicePositionZ);

            // roi detection after slicing
            var roiDetectionResult =
                RoiDetectionStep.DetectDinRegionsOfInterest(
                    axialSlicingResult.Axial,
                    axialSlicingResult.AveragedAxial,
                    (settings.VolumeSizeDependant.VolumeSize, settings.VolumeSizeDependant.NumberOfPixelsToCrop,
                        settings.VolumeSizeDependant.VolumeDiameter),
                    settings.MtfThreshold,
                    settings.UseLowerEdge);


            // dose reproducibility, fast and constant
            var doseReproducibilityResult = DoseReproducibilityStep.ComputeDoseReproducibility(
                exposureData.MeanMeasuredDose,
                settings.FocusDetectorDistance,
                settings.FocusRotationCenterDistance,
                settings.RadiatedDetectorWidth,
                settings.VolumeSizeDependant.VolumeDiameter);


            // length measurement (needs intermediate results from window-slicing from roi-detection)
            var lengthMeasurementResult = LengthMeasurementStep.PerformLengthMeasurement(
                roiDetectionResult.Kernel,
                (axialSlicingResult.AveragedAxial, settings.RenderRegionsOfInterest),
                defaults.SpatialResolution(),
                settings.AllowHorizontalLengthMeasurement,
                true);

            // modulation transfer function measurement
            var modulationTransferFunctionResult =
                ModulationTransferFunctionStep.ComputeModulationTransferFunction(
                    axialSlicingResult.Axial,
                    roiDetectionResult.ModulationTransferFunction,
                    defaults.ModulationTransferFunction10(),
                    defaults.ModulationTransferFunction50(),
                    settings.RenderRegionsOfInterest
                );

            // contrast to noise ratio
            var contrastToNoiseRatioResult =
                ContrastToNoiseRatioStep.ComputeContrastToNoiseRatio(
                    axialSlicingResult.AveragedAxial,
                    roiDetectionResult.ContrastToNoiseRatio,
                    defaults.ContrastToNoiseRatio(),
                    settings.RenderRegionsOfInterest
                );


            // quality indicator with acceptance criteria
            var acceptanceIndicatorResult =
                AcceptanceIndicatorStep.ComputeAcceptanceIndicator(
                    axialSlicingResult.AveragedAxial,
                    (
                        doseReproducibilityResult.DoseInRotationCenter,
                        modulationTransferFunctionResult.ModulationTransferFunction50.Value.GetValueOrDefault(),
                        contrastToNoiseRatioResult.ContrastToNoiseRatio.Value.GetValueOrDefault()),
                    doseReproducibilityResult.MeasuredDoseMean);

            // Homogeneity runs last because it needs the optimal contrast found by the CNR step,
            // together with the homogeneity region from detection and the separate homogeneity
            // slice.
            var homogeneityResult = HomogeneityStep.ComputeHomogeneityIndicator(axialSlicingResult.HomogeneityAxial,
                (contrastToNoiseRatioResult.OptimalContrast, roiDetectionResult.Homogeneity),
                settings.RenderRegionsOfInterest);

            // All eight results are returned together, including any marked invalid, so the caller
            // decides how to treat a failed step.
            return new AcceptanceStepsResult<float>(roiDetectionResult,
                modulationTransferFunctionResult,
                lengthMeasurementResult,
                homogeneityResult,
                doseReproducibilityResult,
                contrastToNoiseRatioResult,
                acceptanceIndicatorResult,
                axialSlicingResult);
        }
    }
}
