using Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using System;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    ///     The steps result.
    /// </summary>
    public sealed class AcceptanceStepsResult<T> : AcceptanceStepsParam
    {
        /// <summary>
        /// MTF, dose reproducibility and contrast to noise ratio are null-checked in the base
        /// constructor; the other results except ROIs and slices are checked here.
        /// </summary>
        public AcceptanceStepsResult(RoiDetectionResult detectedRois, ModulationTransferFunctionResult modulationTransferFunction, LengthMeasurementResult lengthMeasurement, HomogeneityResult homogeneity, DoseReproducibilityResult doseReproducibility, ContrastToNoiseRatioResult contrastToNoiseRatio, AcceptanceIndicatorResult acceptanceIndicator, AxialSlicingResult<T> axialSlices) : base(modulationTransferFunction, doseReproducibility, contrastToNoiseRatio)
        {
            // DetectedRois and AxialSlices may be null, although the summary logger reads them
            // without a check.
            DetectedRois = detectedRois;
            LengthMeasurement = lengthMeasurement ?? throw new ArgumentNullException(nameof(lengthMeasurement));
            Homogeneity = homogeneity ?? throw new ArgumentNullException(nameof(homogeneity));
            AcceptanceIndicator = acceptanceIndicator ?? throw new ArgumentNullException(nameof(acceptanceIndicator));
            AxialSlices = axialSlices;
        }

        /// <summary>
        /// Gets the detected rois.
        /// </summary>
        /// <value>
        /// The detected rois.
        /// </value>
        public RoiDetectionResult DetectedRois { get; }

		/// <summary>
		///     Gets the length measurement.
		/// </summary>
		/// <value>
		///     The length measurement.
		/// </value>
		public LengthMeasurementResult LengthMeasurement { get; }

		/// <summary>
		///     Gets the homogeneity.
		/// </summary>
		/// <value>
		///     The homogeneity.
		/// </value>
		public HomogeneityResult Homogeneity { get; }

		/// <summary>
		///     Gets the acceptance indicator.
		/// </summary>
		/// <value>
		///     The acceptance indicator.
		/// </value>
		public AcceptanceIndicatorResult AcceptanceIndicator { get; }

		/// <summary>
		///     Gets the axial slice data for visualization.
		/// </summary>
		/// <value>
		///     The axial slice data for visualization.
		/// </value>
		public AxialSlicingResult<T> AxialSlices { get; }
	}
}
