/*
 * Writes the outcome of a constancy steps result to the log as plain passed/failed lines. One
 * method covers the validity of each step, the other the individual quality parameters. Dose
 * constancy is optional in both: its lines are written only when the result carries a
 * DoseConstancy object.
 */
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Steps;

namespace Evvovik.DPEvaluation.DIN6868.Summary
{
    public sealed class ConstancyCheckSummary : IConstancyCheckSummary
    {
        /// <summary>
        /// A null logger is replaced by a default LoggingService for this class.
        /// </summary>
        public ConstancyCheckSummary(ILoggingService<ConstancyCheckSummary> log = null)
        {
            Log = log ?? new LoggingService<ConstancyCheckSummary>();
        }

        private ILoggingService<ConstancyCheckSummary> Log { get; }

        public void LogStepsSummary<T>(ConstancyStepsResult<T> constancyStepsResult)
        {
            Log.Info($"Acceptance check summary:");
            Log.Info($"Axial slicing step: {(constancyStepsResult.AxialSlices.IsValid ? "passed" : "failed")}");
            Log.Info($"Roi detection step: {(constancyStepsResult.DetectedRois.IsValid ? "passed" : "failed")}");
            if (constancyStepsResult.DoseConstancy != null)
            {
                Log.Info($"Dose constancy step: {(constancyStepsResult.DoseConstancy.IsValid ? "passed" : "failed")}");
            }
            Log.Info($"Modulation transfer function step: {(constancyStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed")}");
            // The line labeled as the acceptance indicator step reports the validity of the
            // contrast-to-noise ratio step.
            Log.Info($"Acceptance indicator step: {(constancyStepsResult.ContrastToNoiseRatio.IsValid ? "passed" : "failed")}");
            Log.Info($"Homogeneity indicator step: {(constancyStepsResult.Homogeneity.IsValid ? "passed" : "failed")}");
        }

        public void LogQualityParameters<T>(ConstancyStepsResult<T> constancyStepsResult)
        {
            Log.Info($"Acceptance check quality parameters:");
            // Only dose constancy is guarded; every other step object is dereferenced directly and
            // must be present.
            if (constancyStepsResult.DoseConstancy != null)
            {
                Log.Info($"Dose constancy: {(constancyStepsResult.DoseConstancy.DoseConstancy.Passed ? "passed" : "failed")}");
                Log.Info($"Iso center dose: {(constancyStepsResult.DoseConstancy.IsoCenterDose.Passed ? "passed" : "failed")}");
            }
            // Each parameter line reports its Passed flag, not its value.
            Log.Info($"Mtf10: {(constancyStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed")}");
            Log.Info($"Mtf50: {(constancyStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed")}");
            Log.Info($"Cnr: {(constancyStepsResult.ContrastToNoiseRatio.ContrastToNoiseRatio.Passed ? "passed" : "failed")}");
            Log.Info($"Homogeneity: {(constancyStepsResult.Homogeneity.Homogeneity.Passed ? "passed" : "failed")}");
        }
    }
}
