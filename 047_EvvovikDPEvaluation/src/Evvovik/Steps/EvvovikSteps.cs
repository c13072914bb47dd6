/*
 * Runs the evaluation pipeline for one exposure. It cuts a sagittal slice from the volume, locates
 * the regions of interest on that slice, then measures contrast, MTF and signal-to-noise ratio on
 * the slice and intensity on the projection image, each inside its region. Every outcome is
 * bundled into one EvvovikStepsResult. Each step sits behind an interface and can be injected; any
 * step left null is built here with its default implementation. ROI detection must run before the
 * four measurements, because each of them reads its region from that detection result.
 */
using System;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using Evvovik.DPEvaluation.Evvovik.Steps.Contrast;
using Evvovik.DPEvaluation.Evvovik.Steps.Intensity;
using Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection;
using Evvovik.DPEvaluation.Evvovik.Steps.SignalToNoiseRatio;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik.Steps
{
    public sealed class EvvovikSteps : IEvvovikSteps
    {
        /// <summary>
        /// Contrast, intensity, MTF and SNR defaults are built for this constructor's volumeSize,
        /// while ROI detection receives its size on each call from exposureData.VolumeSize.
        /// </summary>
        public EvvovikSteps
        (
            VolumeSize volumeSize,
            IContrastStep? contrastStep = null,
            IIntensityStep? intensityStep = null,
            IModulationTransferFunctionStep? modulationTransferFunctionStep = null,
            IRoiDetectionStep? roiDetectionStep = null,
            ISagittalSlicingStep? sagittalSlicingStep = null,
            ISignalToNoiseRatioStep? signalToNoiseRatioStep = null
        )
        {
            ContrastStep = contrastStep ?? new ContrastStep(volumeSize);
            IntensityStep = intensityStep ?? new IntensityStep(volumeSize);
            // Qualified with the namespace so that the class in
            // Evvovik.Steps.ModulationTransferFunction is the one constructed.
            ModulationTransferFunctionStep = modulationTransferFunctionStep ?? new ModulationTransferFunction.ModulationTransferFunctionStep(volumeSize);
            RoiDetectionStep = roiDetectionStep ?? new RoiDetectionStep();
            SagittalSlicingStep = sagittalSlicingStep ?? new SagittalSlicingStep();
            SignalToNoiseRatioStep = signalToNoiseRatioStep ?? new SignalToNoiseRatioStep(volumeSize);
        }

        private IContrastStep ContrastStep { get; }

        private IIntensityStep IntensityStep { get; }

        private IModulationTransferFunctionStep ModulationTransferFunctionStep { get; }

        private IRoiDetectionStep RoiDetectionStep { get; }

        private ISagittalSlicingStep SagittalSlicingStep { get; }

        private ISignalToNoiseRatioStep SignalToNoiseRatioStep { get; }

        public EvvovikStepsResult Execute<T>(IStepsExposureData<T> exposureData,
            IStepsSettings settings) where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            var slices = SagittalSlicingStep.ComputeSagittalSlice(exposureData.Volume,
                settings.SagittalSlicePosition);

            // A second VolumeSlice built from the sagittal slice. When RenderRegionsOfInterest is
            // set, ROI detection receives this one and draws the region outlines on it. The
            // measurements below keep reading slices.SagittalSlice instead.
            var annotatedSlice = new VolumeSlice<float>(slices.SagittalSlice);

            var regionsOfInterest = RoiDetectionStep.DetectRegionsOfInterest(settings.RenderRegionsOfInterest ? annotatedSlice : slices.SagittalSlice,
                exposureData.VolumeSize,
                settings.MinVariationThreshold,
                settings.MinGVOffset,
                settings.RenderRegionsOfInterest);
            
            var contrast = ContrastStep.ComputeContrast(slices.SagittalSlice, 
                regionsOfInterest.Contrast);

            var mtf10 = ModulationTransferFunctionStep.ComputeModulationTransferFunction(slices.SagittalSlice,
                regionsOfInterest.ModulationTransferFunction10);

            var snr = SignalToNoiseRatioStep.ComputeSignalToNoiseRatio(slices.SagittalSlice, regionsOfInterest.SignalToNoiseRatio);

            var intensity = IntensityStep.ComputeProjectionImageIntensity(exposureData.ProjectionImage, regionsOfInterest.ProjectionImage, settings.RenderRegionsOfInterest);

            // With rendering on, the returned slices wrap the annotated slice so callers see the
            // drawn regions; otherwise the slicing result is passed through as it came.
            return new EvvovikStepsResult(
                contrast,
                intensity,
                mtf10,
                regionsOfInterest,
                settings.RenderRegionsOfInterest ? new SagittalSlicingResult(annotatedSlice) : slices,
                snr);
        }
    }
}
