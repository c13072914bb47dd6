/*
 * Runs an acceptance evaluation of a rotated phantom volume by chaining step objects, each
 * injected through the constructor or created by default. Execute first cuts axial slices. It then
 * detects the DIN regions of interest, which feed length measurement, MTF, CNR and uniformity, and
 * whose kernel also positions the sagittal and coronal slices. From the kernel and those slices
 * the UK regions of interest are found, and they drive image noise, the two non-axial length
 * measurements and the material means. Every step that accepts an earlier result is given null,
 * and all outputs are gathered into one AcceptanceStepsResult<float>.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps;

public sealed class AcceptanceSteps : IAcceptanceSteps
{
    /// <summary>
    /// Any step left null is replaced by its default implementation. volumeSize is only used to
    /// build the default noise, uniformity and material intensity steps, so it has no effect on
    /// steps that are passed in.
    /// </summary>
    public AcceptanceSteps
    (
        VolumeSize volumeSize,
        IAxialSlicingStep? axialSlicingStep                             = null,
        INonAxialSlicingStep? nonAxialSlicingStep                       = null,
        IImageNoiseStep? imageNoiseStep                                 = null,
        IRoiDetectionStep? roiDetectionStep                             = null,
        IRoiDetectionUKStep? roiDetectionUKStep                         = null,
        IModulationTransferFunctionStep? modulationTransferFunctionStep = null,
        IContrastToNoiseRatioStep? contrastToNoiseRatioStep             = null,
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
        ModulationTransferFunctionStep  = modulationTransferFunctionStep ?? new ModulationTransferFunctionStep();
        ContrastToNoiseRatioStep        = contrastToNoiseRatioStep ?? new ContrastToNoiseRatioStep();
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
    /// ImageNoiseStep is the only step exposed publicly; the other steps are reachable only through
    /// Execute.
    /// </summary>
    public IImageNoiseStep ImageNoiseStep { get; }
    private ILengthMeasurementStep LengthMeasurementStep { get; }
    private IMaterialIntensityStep MaterialIntensityStep { get; }
    /// <summary>
    /// T is the voxel type of the input volume, but the result is always typed on float whatever T
    /// is, because that is the type this method constructs.
    /// </summary>
    public AcceptanceStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, IStepsSettings settings)
        where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
    {
        // Supplies the default pass thresholds for the volume size: spatial resolution (axial and
        // sagittal/coronal), MTF at 10 and 50 percent, and CNR.
        var qpd = new QualityParameterDefaults(settings.VolumeSizeDependant.VolumeSize);

        // Every later step takes one of the named slices from this result (centre, averaged,
        // spatial, noise, uniformity, intensity), so slicing has to run first.
        var axialSlices = AxialSlicingStep.ComputeAxialVolumeSlices(exposureData.RotatedVolume,
            exposureData.StructureElementOffsetZ, settings.SlicePositions.MultipleAxialPositionsZ);

        // The tuple bundles the volume-size-dependent geometry: volume size, the number of pixels
        // to crop, and volume diameter. The MTF threshold and the lower-edge flag come straight
        // from settings.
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

        // The axial resolution check measures inside the detected DIN kernel on the dedicated
        // spatial slice, and the render flag is passed along with that slice.
        var spatial = LengthMeasurementStep.PerformLengthMeasurement(
            detectedRois.Kernel,
            (axialSlices.AxialSpatial, settings.RenderRegionsOfInterest),
            qpd.SpatialResolution()
        );

        // In the acceptance path the ROI argument is only the current detection, with no earlier
        // result paired with it.
        var modulationTransferFunction = ModulationTransferFunctionStep.ComputeModulationTransferFunction(
            axialSlices.AxialCenter,
            (detectedRois.ModulationTransferFunction),
            qpd.ModulationTransferFunction10(),
            qpd.ModulationTransferFunction50(),
            settings.RenderRegionsOfInterest);

        // CNR is measured on the averaged axial slice rather than the centre slice that MTF uses.
        var contrastToNoiseRatio = ContrastToNoiseRatioStep.ComputeContrastToNoiseRatio(axialSlices.AveragedAxial,
            (detectedRois.ContrastToNoiseRatio), qpd.ContrastToNoiseRatio(), settings.RenderRegionsOfInterest);

        // The non-axial slices are placed relative to the DIN kernel, so this call depends on the
        // detection at the top of Execute.
        var nonAxialSlices = NonAxialSlicingStep.ComputeVolumeSlices(
            exposureData.RotatedVolume, detectedRois.Kernel, settings.NonAxialOffsetToKernelEdge);

        // UK detection reuses the DIN kernel together with the averaged axial slice and the
        // sagittal and coronal slices just computed. Its geometry tuple has the same shape as the
        // DIN one, with the literal 100 as the second element.
        var detectedUKRois =
            RoiDetectionUKStep.DetectUKRegionsOfInterest(
                detectedRois.Kernel, 
                axialSlices.AveragedAxial, nonAxialSlices.Spatial_Sagittal, nonAxialSlices.Spatial_Coronal, 
                (
                    settings.VolumeSizeDependant.VolumeSize,
                    100,
                    settings.VolumeSizeDependant.VolumeDiameter
                ));


        // Noise is evaluated on three axial noise slices inside the UK noise ROIs; passing null
        // for the earlier check means it runs with nothing to compare against.
        ImageNoiseResult imageNoise =
            ImageNoiseStep.ComputeImageNoise(
                axialSlices.AxialNoiseAboveCenter, axialSlices.AxialNoiseBelowCenter, axialSlices.AxialNoiseBottom,
                detectedUKRois.Noise, previousCheckResult: null);

        // Uniformity uses the DIN homogeneity regions, not the UK ones, on three dedicated axial
        // slices, again with no earlier result.
        var uniformity = UniformityStep.ComputeUniformityIndicator(
            axialSlices.AxialUniformityAboveCenter, axialSlices.AxialUniformityBelowCenter, axialSlices.AxialUniformityBottom,
            detectedRois.Homogeneity, previousResult: null, settings.RenderRegionsOfInterest);
       

        // The sagittal and coronal measurements use the kernels found by UK detection and share
        // the sagittal/coronal threshold, which is separate from the axial one.
        var spatial_sagittal = 
            LengthMeasurementStep.PerformLengthMeasurement(detectedUKRois.KernelSagittal,
                (nonAxialSlices.Spatial_Sagittal, settings.RenderRegionsOfInterest),
                qpd.SpatialResolutionSagittalCoronal());

        var spatial_coronal = 
            LengthMeasurementStep.PerformLengthMeasurement(detectedUKRois.KernelCoronal,
                (nonAxialSlices.Spatial_Coronal, settings.RenderRegionsOfInterest),
                qpd.SpatialResolutionSagittalCoronal());

        // Mean values are taken on the axial intensity slice in the air, PMMA and PVC regions
        // found by UK detection.
        var materialIntensities =
            MaterialIntensityStep.ComputeImageMeans(
                axialSlices.AxialIntensity,
                detectedUKRois.MaterialIntensity.Air, detectedUKRois.MaterialIntensity.PMMA,
                detectedUKRois.MaterialIntensity.PVC, previousResult: null);
        // The arguments must stay in the constructor's order, because several neighbouring
        // parameters share a type (three length measurements, for example) and a swap would still
        // compile.
        return new(
            axialSlices, nonAxialSlices,
            detectedRois, detectedUKRois,
            modulationTransferFunction, contrastToNoiseRatio,
            imageNoise, uniformity, 
            spatial, spatial_sagittal, spatial_coronal,
            materialIntensities);
    }
}
