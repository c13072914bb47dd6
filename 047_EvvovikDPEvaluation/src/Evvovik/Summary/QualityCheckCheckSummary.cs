/*
 * Writes a readable pass/fail report of a step result to the info log. One method reports whether
 * each step ran validly, and the other reports whether each measured quality parameter passed.
 * Without an injected logger, a new LoggingService is created.
 */
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Evvovik.Steps;

namespace Evvovik.DPEvaluation.Evvovik.Summary
{
    public sealed class QualityCheckCheckSummary : IQualityCheckSummary
    {
        public QualityCheckCheckSummary(ILoggingService<QualityCheckCheckSummary> log = null)
        {
            Log = log ?? new LoggingService<QualityCheckCheckSummary>();
        }

        private ILoggingService<QualityCheckCheckSummary> Log { get; }

        /// <summary>
        /// Emits a heading, then one info line for each of six steps; each line reads "passed" or
        /// "failed" from that step's IsValid flag.
        /// </summary>
        public void LogStepsSummary(EvvovikStepsResult evvovikStepsResult)
        {
            Log.Info($"Evvovik quality check summary:");

            Log.Info($"Sagittal slicing step: {(evvovikStepsResult.Slices.IsValid ? "passed" : "failed")}");
            Log.Info($"Roi detection step: {(evvovikStepsResult.RegionsOfInterest.IsValid ? "passed" : "failed")}");
            Log.Info($"Contrast step: {(evvovikStepsResult.Contrast.IsValid ? "passed" : "failed")}");
            Log.Info($"Modulation transfer function step: {(evvovikStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed")}");
            Log.Info($"Signal to noise ratio step: {(evvovikStepsResult.SignalToNoiseRatio.IsValid ? "passed" : "failed")}");
            Log.Info($"Projection image intensity step: {(evvovikStepsResult.Intensity.IsValid ? "passed" : "failed")}");
        }

        /// <summary>
        /// Reads the Passed flag of five measured parameters rather than step validity, so this
        /// report and LogStepsSummary can disagree.
        /// </summary>
        public void LogQualityParameters(EvvovikStepsResult evvovikStepsResult)
        {
            Log.Info($"Evvovik quality check quality parameters:");

            Log.Info($"Contrast: {(evvovikStepsResult.Contrast.Contrast.Passed ? "passed" : "failed")}");
            Log.Info($"Mtf10: {(evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed")}");
            Log.Info($"Mtf50: {(evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed")}");
            Log.Info($"Snr: {(evvovikStepsResult.SignalToNoiseRatio.SignalToNoiseRatio.Passed ? "passed" : "failed")}");
            Log.Info($"Intensity: {(evvovikStepsResult.Intensity.ProjectionImage.Passed ? "passed" : "failed")}");
        }
    }
}
