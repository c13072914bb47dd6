using System;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    /// Holds only the prior results the constancy steps compare against: MTF, dose reproducibility
    /// and contrast to noise ratio.
    /// </summary>
    public class AcceptanceStepsParam
    {
        /// <summary>
        /// All three results are required, since constancy checks read them from the previous
        /// acceptance result.
        /// </summary>
        public AcceptanceStepsParam(ModulationTransferFunctionResult modulationTransferFunction, DoseReproducibilityResult doseReproducibility, ContrastToNoiseRatioResult contrastToNoiseRatio)
        {
            ModulationTransferFunction = modulationTransferFunction ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
            DoseReproducibility = doseReproducibility ?? throw new ArgumentNullException(nameof(doseReproducibility));
            ContrastToNoiseRatio = contrastToNoiseRatio ?? throw new ArgumentNullException(nameof(contrastToNoiseRatio));
        }

        /// <summary>
        ///     Gets the modulation transfer function.
        /// </summary>
        /// <value>
        ///     The modulation transfer function.
        /// </value>
        public ModulationTransferFunctionResult ModulationTransferFunction { get; }

        /// <summary>
        ///     Gets the dose reproducibility result.
        /// </summary>
        /// <value>
        ///     The DoseReproducibilityResult.
        /// </value>
        public DoseReproducibilityResult DoseReproducibility { get; }

        /// <summary>
        ///     Gets the contrast to noise ratio.
        /// </summary>
        /// <value>
        ///     The contrast to noise ratio.
        /// </value>
        public ContrastToNoiseRatioResult ContrastToNoiseRatio { get; }
    }
}
