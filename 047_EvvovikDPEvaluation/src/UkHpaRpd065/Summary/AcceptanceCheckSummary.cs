/*
 * Writes a readable record of a UK acceptance run to the log at info level. One method reports
 * whether each processing step produced a valid result; the other reports whether each measured
 * quality parameter passed. Every line is a fixed label followed by "passed" or "failed", and no
 * numeric values are written. Both methods only read the result and keep no state between calls
 * apart from the logger.
 */
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Summary
{
    public sealed class AcceptanceCheckSummary : IAcceptanceCheckSummary
    {
        /// <summary>
        /// When no logger is injected, a default LoggingService typed to this class is created, so
        /// callers need not supply one, while tests can pass their own to capture the lines.
        /// </summary>
        public AcceptanceCheckSummary(ILoggingService<AcceptanceCheckSummary> log = null)
        {
            this.Log = log ?? new LoggingService<AcceptanceCheckSummary>();
        }

        private ILoggingService<AcceptanceCheckSummary> Log { get; }

        /// <summary>
        /// Logs a header and then the IsValid flag of eleven step results in a fixed order. The
        /// result and each step it names must be non-null, because every property is dereferenced
        /// without a check. T is unconstrained since only the flags are read.
        /// </summary>
        public void LogStepsSummary<T>(AcceptanceStepsResult<T> acceptanceStepsResult)
        {
            this.Log.Info("Acceptance check summary:");
            this.Log.Info($"Axial slicing step: {(acceptanceStepsResult.AxialSlices.IsValid ? "passed" : "failed")}");
            this.Log.Info($"NonAxial slicing step: {(acceptanceStepsResult.NonAxialSlices.IsValid ? "passed" : "failed")}");
            // ROI detection is reported twice because the result carries two detection outcomes:
            // one general (DetectedRois) and one UK-specific (DetectedUKRois).
            this.Log.Info($"Roi detection step DIN: {(acceptanceStepsResult.DetectedRois.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Roi detection step UK: {(acceptanceStepsResult.DetectedUKRois.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Modulation transfer function step: {(acceptanceStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Length measurement axial step: {(acceptanceStepsResult.LengthMeasurement.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Length measurement sagittal step: {(acceptanceStepsResult.LengthMeasurement_Sagittal.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Length measurement coronal step: {(acceptanceStepsResult.LengthMeasurement_Coronal.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Uniformity indicator step: {(acceptanceStepsResult.Uniformity.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Image noise step: {(acceptanceStepsResult.ImageNoise.IsValid ? "passed" : "failed")}");
            this.Log.Info($"Image material intensities step: {(acceptanceStepsResult.MaterialIntensities.IsValid ? "passed" : "failed")}");
        }

        /// <summary>
        /// Logs the Passed flag of fourteen individual measurements: two MTF thresholds, three
        /// length directions, three uniformity positions, three noise positions and three
        /// materials. These flags are read from the values inside each step, not from the step's
        /// IsValid flag, so this list and the step summary give separate verdicts.
        /// </summary>
        public void LogQualityParameters<T>(AcceptanceStepsResult<T> acceptanceStepsResult)
        {
            this.Log.Info("Acceptance check quality parameters:");
            // Only the verdict for the MTF 10 and MTF 50 values is logged here; the curve and
            // frequencies are not written to the log.
            this.Log.Info($"Modulation transfer function 10: {(acceptanceStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed")}");
            this.Log.Info($"Modulation transfer function 50: {(acceptanceStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed")}");
            this.Log.Info($"Length measurement axial: {(acceptanceStepsResult.LengthMeasurement.Spatial.Passed ? "passed" : "failed")}");
            this.Log.Info($"Length measurement sagittal: {(acceptanceStepsResult.LengthMeasurement_Sagittal.Spatial.Passed ? "passed" : "failed")}");
            this.Log.Info($"Length measurement coronal: {(acceptanceStepsResult.LengthMeasurement_Coronal.Spatial.Passed ? "passed" : "failed")}");
            this.Log.Info($"Uniformity indicator above center: {(acceptanceStepsResult.Uniformity.UniformityAboveCenter.Passed ? "passed" : "failed")}");
            this.Log.Info($"Uniformity indicator below center: {(acceptanceStepsResult.Uniformity.UniformityBelowCenter.Passed ? "passed" : "failed")}");
            this.Log.Info($"Uniformity indicator bottom: {(acceptanceStepsResult.Uniformity.UniformityBottom.Passed ? "passed" : "failed")}");
            this.Log.Info($"Image noise above center: {(acceptanceStepsResult.ImageNoise.NoiseAboveCenter.Passed ? "passed" : "failed")}");
            this.Log.Info($"Image noise below center: {(acceptanceStepsResult.ImageNoise.NoiseBelowCenter.Passed ? "passed" : "failed")}");
            this.Log.Info($"Image noise bottom: {(acceptanceStepsResult.ImageNoise.NoiseBottom.Passed ? "passed" : "failed")}");
            this.Log.Info($"Material intensities (Air): {(acceptanceStepsResult.MaterialIntensities.Air.Passed ? "passed" : "failed")}");
            this.Log.Info($"Material intensities (PMMA): {(acceptanceStepsResult.MaterialIntensities.PMMA.Passed ? "passed" : "failed")}");
            this.Log.Info($"Material intensities (PVC): {(acceptanceStepsResult.MaterialIntensities.PVC.Passed ? "passed" : "failed")}");
        }
    }
}
