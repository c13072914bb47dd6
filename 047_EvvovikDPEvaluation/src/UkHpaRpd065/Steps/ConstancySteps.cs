/*
 * Runs a constancy evaluation that repeats the acceptance chain, but compares each measurement
 * that supports it with an earlier acceptance result. The MTF and CNR step interfaces resolve from
 * the Constancy namespaces. Their calls take a pair: the earlier result and the regions detected
 * now. Noise, uniformity and material intensities receive the matching earlier value directly. UK
 * detection takes its crop value from settings, and everything is returned as a
 * ConstancyStepsResult<float>.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio.Constancy;
using Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction.Constancy;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps;

public sealed class ConstancySteps : IConstancySteps
{
    /// <summary>
    /// A null argument falls back to a default step, and volumeSize is only used by the default
    /// noise, uniformity and material intensity steps. Here the CNR parameter is named
    /// cnrRatioStep.
    /// </summary>
    public ConstancySteps
    (
        VolumeSize volumeSize,
        IAxialSlicingStep? axialSlicingStep                             = null,
        INonAxialSlicingStep? nonAxialSlicingStep                       = null,
        IImageNoiseStep? imageNoiseStep                                 = null,
        IRoiDetectionStep? roiDetectionStep                             = null,
        IRoiDetectionUKStep? roiDetectionUKStep                         = null,
        IContrastToNoiseRatioStep? cnrRatioStep                         = null,
        IModulationTransferFunctionStep? modulationTransferFunctionStep = null,
        IUniformityStep? uniformityStep                                 = null,
        ILengthMeasurementStep? lengthMeasurementStep                   = null,
        IMaterialIntensityStep? materialIntensityStep                   = null
    )
    {
        AxialSlicingStep                = axialSlicingStep ?? new AxialSlicingStep();
        NonAxialSlicingStep             = nonAxialSlicingStep ?? new NonAxialSlicingStep();
        ImageNoiseStep                  = imageNoiseStep ?? new ImageNoiseStep(volumeSize);
        RoiDetectionStep                = roiDetectionStep ?? new RoiDetectionStep();
        RoiDetectionUKStep              = roiDetectionUKStep ?? new RoiDetectionUKStep();
        ContrastToNoiseRatioStep        = cnrRatioStep ?? new ContrastToNoiseRatioStep();
        ModulationTransferFunctionStep  = modulationTransferFunctionStep ?? new ModulationTransferFunctionStep();
        UniformityStep                  = uniformityStep ?? new UniformityStep(volumeSize);
        LengthMeasurementStep           = lengthMeasurementStep ?? new LengthMeasurementStep();
        MaterialIntensityStep           = materialIntensityStep ?? new MaterialIntensityStep(volumeSize);
    }
    private IAxialSlicingStep AxialSlicingStep { get; }
    private INonAxialSlicingStep NonAxialSlicingStep { get; }
    private IRoiDetectionStep RoiDetectionStep { get; }
    private IRoiDetectionUKStep RoiDetectionUKStep { get; }
    private IContrastToNoiseRatioStep ContrastToNoiseRatioStep { get; }
    private IModulationTransferFunctionStep ModulationTransferFunctionStep { get; }
    private IUniformityStep UniformityStep { get; }
    /// <summary>
    /// As in the acceptance chain, the noise step is the only step exposed publicly.
    /// </summary>
    public IImageNoiseStep ImageNoiseStep { get; }
    private ILengthMeasurementStep LengthMeasurementStep { get; }
    private IMaterialIntensityStep MaterialIntensityStep { get; }
    /// <summary>
    /// previousResult is required: its members are read without a null check, so passing null
    /// throws a NullReferenceException when the MTF argument is built. Every step before that call
    /// will already have run.
    /// </summary>
    public ConstancyStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, AcceptanceStepsParam previousResult,
        IStepsSettings settings) where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
    {
        // Thresholds depend only on the current volume size, not on the earlier run.
        var qpd = new QualityParameterDefaults(settings.VolumeSizeDependant.VolumeSize);
        // Slicing and DIN detection are repeated on the new volume rather than reused from the
        // earlier run, so ROI positions follow the current exposure.
        var axialSlices = AxialSlicingStep.ComputeAxialVolumeSlices(exposureData.RotatedVolume,
            exposureData.StructureElementOffsetZ, settings.SlicePositions.MultipleAxialPositionsZ);


        var detectedRois =
            RoiDetectionStep.DetectDinRegionsOfInterest(
                axialSlices.AxialCenter, axialSlices.AveragedAxial,
                (
                settings.VolumeSizeDependant.VolumeSize,
                settings.VolumeSizeDependant.NumberOfPixelsToCrop,
                settings.VolumeSizeDependant.VolumeDiameter
                ),
                settings.MtfThreshold,
                useLowerEdge: settings.UseLowerEdge);

        // The axial length measurement does not take an earlier result, so it is judged only
        // against the fixed threshold.
        var spatial = LengthMeasurementStep.PerformLengthMeasurement(
            detectedRois.Kernel,
            (axialSlices.AxialSpatial, settings.RenderRegionsOfInterest),
            qpd.SpatialResolution()
        );

        // The tuple puts the earlier MTF result first and the new MTF regions second, and that
        // order is part of the constancy step's signature.
        var modulationTransferFunction = ModulationTransferFunctionStep.ComputeModulationTransferFunction(
            axialSlice: axialSlices.AxialCenter,
            (previousResult.ModulationTransferFunction, detectedRois.ModulationTransferFunction),
            qpd.ModulationTransferFunction10(),
            qpd.ModulationTransferFunction50(),
            settings.RenderRegionsOfInterest);

        // CNR follows the same (earlier, current) pairing, on the averaged axial slice.
        var contrastToNoiseRatio = ContrastToNoiseRatioStep.ComputeContrastToNoiseRatio(axialSlices.AveragedAxial,
            (previousResult.ContrastToNoiseRatio, detectedRois.ContrastToNoiseRatio), qpd.ContrastToNoiseRatio(),
            settings.RenderRegionsOfInterest);

        // This depends on the DIN kernel found above, which fixes the order of these calls.
        var nonAxialSlices = NonAxialSlicingStep.ComputeVolumeSlices(
            exposureData.RotatedVolume, detectedRois.Kernel, settings.NonAxialOffsetToKernelEdge);

        // Unlike the acceptance path, the crop value for kernel detection comes from
        // settings.CropOffsetKernelDetection.
        var detectedUKRois =
            RoiDetectionUKStep.DetectUKRegionsOfInterest(
                detectedRois.Kernel, 
                axialSlices.AveragedAxial, nonAxialSlices.Spatial_Sagittal, nonAxialSlices.Spatial_Coronal, 
                (
                    settings.VolumeSizeDependant.VolumeSize,
                    settings.CropOffsetKernelDetection,
                    settings.VolumeSizeDependant.VolumeDiameter
                ));

        // The earlier noise result is passed in as the comparison baseline.
        var imageNoise =
            ImageNoiseStep.ComputeImageNoise(
                axialSlices.AxialNoiseAboveCenter, axialSlices.AxialNoiseBelowCenter, axialSlices.AxialNoiseBottom,
                detectedUKRois.Noise, previousResult.ImageNoise);

        // Uniformity still uses the DIN homogeneity regions, now with the earlier uniformity
        // result as its baseline.
        var uniformity = UniformityStep.ComputeUniformityIndicator(
            axialSlices.AxialUniformityAboveCenter, axialSlices.AxialUniformityBelowCenter, axialSlices.AxialUniformityBottom,
            detectedRois.Homogeneity, previousResult.Uniformity, settings.RenderRegionsOfInterest);


        // The non-axial resolution checks take no earlier result and use the shared
        // sagittal/coronal threshold.
        var spatial_sagittal = 
            LengthMeasurementStep.PerformLengthMeasurement(detectedUKRois.KernelSagittal,
                (nonAxialSlices.Spatial_Sagittal, settings.RenderRegionsOfInterest),
                qpd.SpatialResolutionSagittalCoronal());

        var spatial_coronal = 
            LengthMeasurementStep.PerformLengthMeasurement(detectedUKRois.KernelCoronal,
                (nonAxialSlices.Spatial_Coronal, settings.RenderRegionsOfInterest),
                qpd.SpatialResolutionSagittalCoronal());

        // The material means for air, PMMA and PVC are measured against the earlier material
        // intensities.
        var materialIntensities =
            MaterialIntensityStep.ComputeImageMeans(
                axialSlices.AxialIntensity,
                detectedUKRois.MaterialIntensity.Air, detectedUKRois.MaterialIntensity.PMMA,
                detectedUKRois.MaterialIntensity.PVC, previousResult.MaterialIntensities);

        

        // The constructor parameters follow the acceptance result's order. ConstancyStepsResult
        // does not derive from AcceptanceStepsParam, so this output cannot be passed to another
        // constancy run.
        return new(
            axialSlices, nonAxialSlices,
            detectedRois, detectedUKRois,
            modulationTransferFunction, contrastToNoiseRatio,
            imageNoise, uniformity, 
            spatial, spatial_sagittal, spatial_coronal,
            materialIntensities);
    }
}
