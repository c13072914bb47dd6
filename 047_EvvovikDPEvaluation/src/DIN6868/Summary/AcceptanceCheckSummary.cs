/*
 * Writes the outcome of an acceptance check to the log as one "passed" or "failed" line per entry.
 * LogStepsSummary reads each step result's IsValid flag. LogQualityParameters reads the Passed
 * flag of the individual quality parameters held in those step results. Both only read the given
 * AcceptanceStepsResult and write through the same logger, so they can be called in any order.
 */
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Steps;

namespace Evvovik.DPEvaluation.DIN6868.Summary
{
    /// <summary>
    /// An acceptance check summary service.
    /// </summary>
    /// <seealso cref="Evvovik.DPEvaluation.DIN6868.Summary.IAcceptanceCheckSummary" />
    public sealed class AcceptanceCheckSummary : IAcceptanceCheckSummary
    {
        /// <summary>
        /// Generic logger typed to this class; it is set only in the constructor.
        /// </summary>
        private ILoggingService<AcceptanceCheckSummary> Log { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcceptanceCheckSummary"/> class.
        /// </summary>
        /// <param name="log">The logging facility.</param>
        public AcceptanceCheckSummary(ILoggingService<AcceptanceCheckSummary> log = null)
        {
            // With no logger injected, a new LoggingService is created, so Log is never null after
            // construction.
            Log = log ?? new LoggingService<AcceptanceCheckSummary>();
        }

        /// <summary>
        /// Logs the step summary.
        /// </summary>
        /// <typeparam name="T">the exposure data data type.</typeparam>
        /// <param name="acceptanceStepsResult">The acceptance step result.</param>
        public void LogStepsSummary<T>(AcceptanceStepsResult<T> acceptanceStepsResult)
        {
            // Each following line prints "passed" when the step's IsValid is true and "failed"
            // otherwise, in a fixed order.
            Log.Info("Acceptance check summary:");
            // The AcceptanceStepsResult constructor does not null-check AxialSlices or
            // DetectedRois, unlike the other results, so both must be set before calling this.
            Log.Info("Axial slicing step: " + (acceptanceStepsResult.AxialSlices.IsValid ? "passed" : "failed"));
            Log.Info("Roi detection step: " + (acceptanceStepsResult.DetectedRois.IsValid ? "passed" : "failed"));
            Log.Info("Dose reproducibility step: " + (acceptanceStepsResult.DoseReproducibility.IsValid ? "passed" : "failed"));
            Log.Info("Length measurement step: " + (acceptanceStepsResult.LengthMeasurement.IsValid ? "passed" : "failed"));
            Log.Info("Modulation transfer function step: " + (acceptanceStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed"));
            Log.Info("Contrast to noise ratio step: " + (acceptanceStepsResult.ContrastToNoiseRatio.IsValid ? "passed" : "failed"));
            Log.Info("Acceptance indicator step: " + (acceptanceStepsResult.AcceptanceIndicator.IsValid ? "passed" : "failed"));
            Log.Info("Homogeneity indicator step: " + (acceptanceStepsResult.Homogeneity.IsValid ? "passed" : "failed"));
        }

        /// <summary>
        /// Logs the quality parameters.
        /// </summary>
        /// <typeparam name="T">the exposure data data type.</typeparam>
        /// <param name="acceptanceStepsResult">The acceptance step result.</param>
        public void LogQualityParameters<T>(AcceptanceStepsResult<T> acceptanceStepsResult)
        {
            // These lines report the Passed flag of the parameters inside each step result rather
            // than the step's own IsValid.
            Log.Info("Acceptance check quality parameters:");
            // The dose reproducibility result holds two parameters, so it yields two lines: this
            // one and the iso center dose below.
            Log.Info("Dose reproducibility: " + (acceptanceStepsResult.DoseReproducibility.DoseReproducibility.Passed ? "passed" : "failed"));
            Log.Info("Iso center dose: " + (acceptanceStepsResult.DoseReproducibility.IsoCenterDose.Passed ? "passed" : "failed"));
            Log.Info("Spatial: " + (acceptanceStepsResult.LengthMeasurement.Spatial.Passed ? "passed" : "failed"));
            Log.Info("Mtf10: " + (acceptanceStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed"));
            Log.Info("Mtf50: " + (acceptanceStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed"));
            Log.Info("Cnr: " + (acceptanceStepsResult.ContrastToNoiseRatio.ContrastToNoiseRatio.Passed ? "passed" : "failed"));
            Log.Info("Quality indicator: " + (acceptanceStepsResult.AcceptanceIndicator.QualityIndicator.Passed ? "passed" : "failed"));
            Log.Info("Homogeneity: " + (acceptanceStepsResult.Homogeneity.Homogeneity.Passed ? "passed" : "failed"));
        }
    }
}
