/*
 * Holds the outputs of a constancy run as read-only properties. It has no base class, so it keeps
 * every measurement itself: MTF, CNR, noise, uniformity, the three length measurements and the
 * material intensities. The constructor rejects a null for any of these with
 * ArgumentNullException, while the slice and ROI results are stored without checks.
 */
using System;
using 
    Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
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
/// T is the element type of the stored axial and non-axial slice results.
/// </summary>
public sealed class ConstancyStepsResult<T>{

    public ConstancyStepsResult(
        AxialSlicingResult<T> axialSlices, NonAxialSlicingResult<T> nonAxialSlices,
        RoiDetectionResult detectedRois, RoiDetectionUKResult detectedUKRois,
        ModulationTransferFunctionResult modulationTransferFunction,
        ContrastToNoiseRatioResult contrastToNoiseRatio,
        ImageNoiseResult imageNoise,
        UniformityResult uniformity,
        LengthMeasurementResult spatial,
        LengthMeasurementResult spatial_sagittal,
        LengthMeasurementResult spatial_coronal,
        MaterialIntensityResult materials
    )
    {
        // The slice and ROI results may be null, because only the measurement results below are
        // checked.
        AxialSlices = axialSlices;
        NonAxialSlices = nonAxialSlices;
        DetectedRois = detectedRois;
        DetectedUKRois = detectedUKRois;

        // Each check throws on the first null it finds, in assignment order, so when several
        // arguments are null the exception names the MTF result first.
        ModulationTransferFunction = modulationTransferFunction
                                     ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
        ContrastToNoiseRatio = contrastToNoiseRatio
                               ?? throw new ArgumentNullException(nameof(contrastToNoiseRatio));
        ImageNoise = imageNoise ?? throw new ArgumentNullException(nameof(imageNoise));
        Uniformity = uniformity ?? throw new ArgumentNullException(nameof(uniformity));
        LengthMeasurement = spatial ?? throw new ArgumentNullException(nameof(spatial));

        LengthMeasurement_Sagittal = spatial_sagittal ?? throw new ArgumentNullException(nameof(spatial_sagittal));
        LengthMeasurement_Coronal = spatial_coronal?? throw new ArgumentNullException(nameof(spatial_coronal));
        // Materials is stored as MaterialIntensities, the same name AcceptanceStepsParam uses,
        // which ConstancySteps reads from the earlier run.
        MaterialIntensities = materials ?? throw new ArgumentNullException(nameof(materials));
 
    }
    public AxialSlicingResult<T> AxialSlices { get; }
    public NonAxialSlicingResult<T> NonAxialSlices { get; }
    public ImageNoiseResult ImageNoise { get; }
    public UniformityResult Uniformity { get; }
    public LengthMeasurementResult LengthMeasurement { get; }
    public LengthMeasurementResult LengthMeasurement_Sagittal { get; }
    public LengthMeasurementResult LengthMeasurement_Coronal { get; }
    public RoiDetectionResult DetectedRois { get; }
    public RoiDetectionUKResult DetectedUKRois { get; }
    public ContrastToNoiseRatioResult ContrastToNoiseRatio { get; }
    public ModulationTransferFunctionResult ModulationTransferFunction { get; }
    public MaterialIntensityResult MaterialIntensities { get; }

}
