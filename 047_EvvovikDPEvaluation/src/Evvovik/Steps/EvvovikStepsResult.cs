/*
 * Immutable holder for everything one pipeline run produces: the four measurement results, the
 * regions they were measured in and the slice they came from. The constructor throws
 * ArgumentNullException if the contrast, intensity, MTF or SNR result is null. The regions and
 * slices are stored as given.
 */
using System;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
using Evvovik.DPEvaluation.Evvovik.Steps.Contrast;
using Evvovik.DPEvaluation.Evvovik.Steps.Intensity;
using Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection;
using Evvovik.DPEvaluation.Evvovik.Steps.SignalToNoiseRatio;

namespace Evvovik.DPEvaluation.Evvovik.Steps
{
    public sealed class EvvovikStepsResult
    {
        public EvvovikStepsResult(ContrastResult contrast,
                                 IntensityResult intensity,
                                 ModulationTransferFunctionResult modulationTransferFunction,
                                 RoiDetectionResult regionsOfInterest,
                                 SagittalSlicingResult slices,
                                 SignalToNoiseRatioResult signalToNoiseRatio)
        {
            Contrast = contrast ?? throw new ArgumentNullException(nameof(contrast));
            Intensity = intensity ?? throw new ArgumentNullException(nameof(intensity));
            ModulationTransferFunction = modulationTransferFunction ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
            // RoiDetectionResult is a struct, so it cannot be null and needs no check.
            RegionsOfInterest = regionsOfInterest;
            Slices = slices;
            SignalToNoiseRatio = signalToNoiseRatio ?? throw new ArgumentNullException(nameof(signalToNoiseRatio));
        }

        public ContrastResult Contrast { get; }

        public IntensityResult Intensity { get; }

        public ModulationTransferFunctionResult ModulationTransferFunction { get; }

        public RoiDetectionResult RegionsOfInterest { get; }

        public SagittalSlicingResult Slices { get; }

        public SignalToNoiseRatioResult SignalToNoiseRatio { get; }
    }
}
