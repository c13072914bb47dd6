using Evvovik.DPEvaluation.DIN6868.Steps;

namespace Evvovik.DPEvaluation.DIN6868.Summary
{
    /// <summary>
    /// Logging the step acceptance summary and descriptions
    /// </summary>
    public interface IAcceptanceCheckSummary
    {
        /// <summary>
        /// Log steps summary as well as meta data (software versions ...)
        /// </summary>
        /// <param name="constancyStepsResult">Acceptance steps result</param>
        void LogStepsSummary<T>(AcceptanceStepsResult<T> constancyStepsResult);
        /// <summary>
        /// Logs the quality parameters
        /// </summary>
        /// <param name="constancyStepsResult">Acceptance steps result</param>
        void LogQualityParameters<T>(AcceptanceStepsResult<T> constancyStepsResult);
    }
}
