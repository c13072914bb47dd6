using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using System;
using Evvovik.DPEvaluation.PhantomDIN.Steps;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
	/// <summary>
	///     The constancy steps result.
	/// </summary>
	/// <typeparam name="T">The used voxel element data type.</typeparam>
	public sealed class ConstancyStepsResult<T>
	{
        /// <summary>
        /// DetectedRois and AxialSlices are not checked, and DoseConstancy is optional, so those
        /// three can be null.
        /// </summary>
        public ConstancyStepsResult(RoiDetectionResult detectedRois, ModulationTransferFunctionResult modulationTransferFunction, HomogeneityResult homogeneity, ContrastToNoiseRatioResult contrastToNoiseRatio, AxialSlicingResult<T> axialSlices, DoseConstancyResult doseConstancy = null)
        {
            DetectedRois = detectedRois;
            ModulationTransferFunction = modulationTransferFunction ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
            Homogeneity = homogeneity ?? throw new ArgumentNullException(nameof(homogeneity));
            // Stays null unless the yearly check supplies a dose constancy result.
            DoseConstancy = doseConstancy;
            ContrastToNoiseRatio = contrastToNoiseRatio ?? throw new ArgumentNullException(nameof(contrastToNoiseRatio));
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
        ///     Gets the modulation transfer function.
        /// </summary>
        /// <value>
        ///     The modulation transfer function.
        /// </value>
        public ModulationTransferFunctionResult ModulationTransferFunction { get; }

		/// <summary>
		///     Gets the homogeneity.
		/// </summary>
		/// <value>
		///     The homogeneity.
		/// </value>
		public HomogeneityResult Homogeneity { get; }

        /// <summary>
        ///     Gets the dose constancy.
        /// </summary>
        /// <value>
        ///    The dose constancy.
        /// </value>
        public DoseConstancyResult DoseConstancy { get; }

        /// <summary>
        ///     Gets the contrast to noise ratio.
        /// </summary>
        /// <value>
        ///     The contrast to noise ratio.
        /// </value>
        public ContrastToNoiseRatioResult ContrastToNoiseRatio { get; }

        /// <summary>
        ///     Gets the axial slice data for visualization.
        /// </summary>
        /// <value>
        ///     The axial slice data for visualization.
        /// </value>
        public AxialSlicingResult<T> AxialSlices { get; }
    }
}
