/*
 * Writes the pass or fail outcome of a 21CFR1020 steps result to the log in two blocks: one line
 * per quality parameter from its Passed flag, then one line per step from its IsValid flag. Both
 * methods only read the result and each line prints "passed" or "failed". QualityCheck calls
 * LogQualityParameters first and LogStepsSummary second, after the inspection images are built.
 */
namespace Evvovik.DPEvaluation.Fda21Cfr1020.Summary
{
    using global::Evvovik.DPEvaluation.Common.Logging;
    using global::Evvovik.DPEvaluation.Fda21Cfr1020.Steps;


    /// <summary>
    /// Implements the <see cref="IQualityCheckSummary"/> interface.
    /// </summary>
    public sealed class QualityCheckCheckSummary : IQualityCheckSummary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualityCheckCheckSummary"/> class.
        /// </summary>
        /// <param name="log">The log.</param>
        public QualityCheckCheckSummary(ILoggingService<QualityCheckCheckSummary> log = null)
        {
            // A null log falls back to a new LoggingService, so Log is never null after
            // construction.
            this.Log = log ?? new LoggingService<QualityCheckCheckSummary>();
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private ILoggingService<QualityCheckCheckSummary> Log { get; }

        /// <summary>
        /// Logs the quality parameters.
        /// </summary>
        /// <param name="evvovikStepsResult">The steps result.</param>
        public void LogQualityParameters(Fda21Cfr1020StepsResult evvovikStepsResult)
        {
            // The header line groups the following parameter lines, so it must stay before them.
            this.Log.Info("21CFR1020 quality check quality parameters:");
            this.Log.Info("ContrastScale: " + (evvovikStepsResult.ContrastScaleAndNoise.ContrastScale.Passed ? "passed" : "failed"));
            this.Log.Info("Noise: " + (evvovikStepsResult.ContrastScaleAndNoise.Noise.Passed ? "passed" : "failed"));
            this.Log.Info("MeanRefMaterial1: " + (evvovikStepsResult.MeanReferenceMaterial.MeanReferenceMaterial1.Passed ? "passed" : "failed"));
            // MeanReferenceMaterial2 is logged here even though QualityCheck copies only
            // MeanReferenceMaterial1 into Cfr3DEvalResults.
            this.Log.Info("MeanRefMaterial2: " + (evvovikStepsResult.MeanReferenceMaterial.MeanReferenceMaterial2.Passed ? "passed" : "failed"));
            this.Log.Info("Mtf10: " + (evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed"));
            this.Log.Info("Mtf50: " + (evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed"));
        }

        /// <summary>Logs the steps summary.</summary>
        /// <param name="evvovikStepsResult">The steps result.</param>
        public void LogStepsSummary(Fda21Cfr1020StepsResult evvovikStepsResult)
        {
            this.Log.Info("21CFR1020 quality check summary:");
            // IsValid is true only when a result holds no validation messages; for example, a
            // SagittalSlicingResult built from an exception carries one message, so this line
            // prints "failed".
            this.Log.Info("Sagittal slicing step: " + (evvovikStepsResult.Slices.IsValid ? "passed" : "failed"));
            this.Log.Info("Roi detection step: " + (evvovikStepsResult.RegionsOfInterest.IsValid ? "passed" : "failed"));
            this.Log.Info("Contrast scale and noise step: " + (evvovikStepsResult.ContrastScaleAndNoise.IsValid ? "passed" : "failed"));
            this.Log.Info("Mean reference material step: " + (evvovikStepsResult.MeanReferenceMaterial.IsValid ? "passed" : "failed"));
            this.Log.Info("Modulation transfer function step: " + (evvovikStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed"));
        }
    }
}
