/*
 * Holds every slice, detected region and measurement from an acceptance run. The measurements a
 * later constancy run reads back (MTF, CNR, image noise, uniformity, material intensities) go to
 * the AcceptanceStepsParam base, and ConstancySteps takes that base type as its previous result.
 * The slice and ROI results are kept as given, while a null MTF or a null length measurement makes
 * the constructor throw ArgumentNullException.
 */
using System;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps;

/// <summary>
/// T is the element type of the axial and non-axial slice results.
/// </summary>
public sealed class AcceptanceStepsResult<T> : AcceptanceStepsParam
{
    public AcceptanceStepsResult(
        AxialSlicingResult<T> axialSlices, NonAxialSlicingResult<T> nonAxialSlices,
        RoiDetectionResult detectedRois, RoiDetectionUKResult detectedUKRois,
        ModulationTransferFunctionResult modulationTransferFunction,
        ContrastToNoiseRatioResult contrastToNoiseRatio,
        ImageNoiseResult imageNoise, UniformityResult uniformity,
        
        LengthMeasurementResult spatial,
        LengthMeasurementResult spatial_sagittal,
        LengthMeasurementResult spatial_coronal,

        MaterialIntensityResult materials)
        : base(
            modulationTransferFunction,
            contrastToNoiseRatio,
            imageNoise, uniformity, materials)
    {
        // Slices and detected ROIs are stored without null checks, so consumers cannot rely on
        // them being present.
        AxialSlices = axialSlices;
        NonAxialSlices = nonAxialSlices;
        DetectedRois = detectedRois;
        DetectedUKRois = detectedUKRois;

        ModulationTransferFunction = modulationTransferFunction
                                     ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
        // The axial, sagittal and coronal resolution results are kept separately, and each one is
        // required.
        LengthMeasurement = spatial ?? throw new ArgumentNullException(nameof(spatial));

        LengthMeasurement_Sagittal = spatial_sagittal ?? throw new ArgumentNullException(nameof(spatial_sagittal));
        LengthMeasurement_Coronal = spatial_coronal ?? throw new ArgumentNullException(nameof(spatial_coronal));
    }

    public AxialSlicingResult<T> AxialSlices { get; }
    public NonAxialSlicingResult<T> NonAxialSlices { get; }
    public LengthMeasurementResult LengthMeasurement { get; }
    public LengthMeasurementResult LengthMeasurement_Sagittal { get; }
    public LengthMeasurementResult LengthMeasurement_Coronal { get; }
    public RoiDetectionResult DetectedRois { get; }
    public RoiDetectionUKResult DetectedUKRois { get; }
    public ModulationTransferFunctionResult ModulationTransferFunction { get; }

}
