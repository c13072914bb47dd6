/*
 * Writes a pass/fail report of a constancy check run to the log. LogStepsSummary reports the
 * IsValid flag of each step result held in ConstancyStepsResult. LogQualityParameters reports the
 * Passed flag of single quality parameters inside those step results. Each method writes a heading
 * line first, then one Info line per entry in a fixed order. Neither method returns anything or
 * changes the result object; the type argument is only passed through to ConstancyStepsResult.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.Summary
{
    using Common.Logging;
    using Steps;

    /// <summary>
    /// Implements the <see cref="IConstancyCheckSummary"/> interface.
    /// </summary>
    public sealed class ConstancyCheckSummary : IConstancyCheckSummary
    {
        /// <summary>
        /// Constructs a <see cref="ConstancyCheckSummary"/> with given parameters.
        /// </summary>
        /// <param name="log"><see cref="ILoggingService{ConstancyCheckSummary}"/> for log output.</param>
        public ConstancyCheckSummary(ILoggingService<ConstancyCheckSummary> log = null) =>
            this.Log = log ?? new LoggingService<ConstancyCheckSummary>();

        /// <summary>
        /// Gets the <see cref="ILoggingService{ConstancyCheckSummary}"/> for log output.
        /// </summary>
        private ILoggingService<ConstancyCheckSummary> Log { get; }

        /// <summary>
        /// Logs a summary for all ran steps.
        /// </summary>
        /// <typeparam name="T">Value type of the original volume.</typeparam>
        /// <param name="constancyStepsResult">Result for all steps in the constancy workflow.</param>
        public void LogStepsSummary<T>(ConstancyStepsResult<T> constancyStepsResult)
        {
            // Each entry maps the step's IsValid flag to the word passed or failed, so true logs
            // "Axial slicing step: passed".
            Log.Info("Constancy check summary:");
            Log.Info($"Axial slicing step: {(constancyStepsResult.AxialSlices.IsValid ? "passed" : "failed")}");
            Log.Info($"NonAxial slicing step: {(constancyStepsResult.NonAxialSlices.IsValid ? "passed" : "failed")}");
            // ROI detection is reported twice, once for the DIN ROIs and once for the UK ROIs,
            // each read from its own result.
            Log.Info($"Roi detection step DIN: {(constancyStepsResult.DetectedRois.IsValid ? "passed" : "failed")}");
            Log.Info($"Roi detection step UK: {(constancyStepsResult.DetectedUKRois.IsValid ? "passed" : "failed")}");
            Log.Info($"Modulation transfer function step: {(constancyStepsResult.ModulationTransferFunction.IsValid ? "passed" : "failed")}");
            // Length measurement has three separate results, axial, sagittal and coronal, and each
            // is reported on its own line.
            Log.Info($"Length measurement axial step: {(constancyStepsResult.LengthMeasurement.IsValid ? "passed" : "failed")}");
            Log.Info($"Length measurement sagittal step: {(constancyStepsResult.LengthMeasurement_Sagittal.IsValid ? "passed" : "failed")}");
            Log.Info($"Length measurement coronal step: {(constancyStepsResult.LengthMeasurement_Coronal.IsValid ? "passed" : "failed")}");
            Log.Info($"Uniformity indicator step: {(constancyStepsResult.Uniformity.IsValid ? "passed" : "failed")}");
            Log.Info($"Image noise step: {(constancyStepsResult.ImageNoise.IsValid ? "passed" : "failed")}");
            Log.Info($"Image material intensities step: {(constancyStepsResult.MaterialIntensities.IsValid ? "passed" : "failed")}");
        }

        /// <summary>
        /// Logs the quality parameters determined with the previously ran steps.
        /// </summary>
        /// <typeparam name="T">Value type of the original volume.</typeparam>
        /// <param name="constancyStepsResult">Result for all steps in the constancy workflow.</param>
        public void LogQualityParameters<T>(ConstancyStepsResult<T> constancyStepsResult)
        {
            // These are the Passed values of parameters one level below the step results, not the
            // step-level IsValid used by LogStepsSummary, so the two reports read different flags.
            Log.Info("Constancy check quality parameters:");
            // MTF gives two lines, one for the 10 parameter and one for the 50 parameter.
            Log.Info($"Modulation transfer function 10: {(constancyStepsResult.ModulationTransferFunction.ModulationTransferFunction10.Passed ? "passed" : "failed")}");
            Log.Info($"Modulation transfer function 50: {(constancyStepsResult.ModulationTransferFunction.ModulationTransferFunction50.Passed ? "passed" : "failed")}");
            // All three length measurement lines read the Spatial parameter of their own result.
            Log.Info($"Length measurement axial: {(constancyStepsResult.LengthMeasurement.Spatial.Passed ? "passed" : "failed")}");
            Log.Info($"Length measurement sagittal: {(constancyStepsResult.LengthMeasurement_Sagittal.Spatial.Passed ? "passed" : "failed")}");
            Log.Info($"Length measurement coronal: {(constancyStepsResult.LengthMeasurement_Coronal.Spatial.Passed ? "passed" : "failed")}");
            // Uniformity and image noise each report three positions in the order above center,
            // below center, bottom.
            Log.Info($"Uniformity indicator above center: {(constancyStepsResult.Uniformity.UniformityAboveCenter.Passed ? "passed" : "failed")}");
            Log.Info($"Uniformity indicator below center: {(constancyStepsResult.Uniformity.UniformityBelowCenter.Passed ? "passed" : "failed")}");
            Log.Info($"Uniformity indicator bottom: {(constancyStepsResult.Uniformity.UniformityBottom.Passed ? "passed" : "failed")}");
            Log.Info($"Image noise above center: {(constancyStepsResult.ImageNoise.NoiseAboveCenter.Passed ? "passed" : "failed")}");
            Log.Info($"Image noise below center: {(constancyStepsResult.ImageNoise.NoiseBelowCenter.Passed ? "passed" : "failed")}");
            Log.Info($"Image noise bottom: {(constancyStepsResult.ImageNoise.NoiseBottom.Passed ? "passed" : "failed")}");
            // Material intensities give one line per material: air, PMMA and PVC.
            Log.Info($"Material intensities (Air): {(constancyStepsResult.MaterialIntensities.Air.Passed ? "passed" : "failed")}");
            Log.Info($"Material intensities (PMMA): {(constancyStepsResult.MaterialIntensities.PMMA.Passed ? "passed" : "failed")}");
            Log.Info($"Material intensities (PVC): {(constancyStepsResult.MaterialIntensities.PVC.Passed ? "passed" : "failed")}");
        }
    }
}
