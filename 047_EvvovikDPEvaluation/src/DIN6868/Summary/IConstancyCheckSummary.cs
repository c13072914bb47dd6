using Evvovik.DPEvaluation.DIN6868.Steps;

namespace Evvovik.DPEvaluation.DIN6868.Summary
{
    /// <summary>
    /// Logging the step constancy summary and descriptions
    /// </summary>
    public interface IConstancyCheckSummary
    {
        /// <summary>
        /// Log steps summary as well as meta data (software versions ...) 
        /// </summary>
        /// <param name="constancyStepsResult">Constancy steps result</param>
        void LogStepsSummary<T>(ConstancyStepsResult<T> constancyStepsResult);
        /// <summary>
        /// Logs the quality parameters
        /// </summary>
        /// <param name="constancyStepsResult">Constancy steps result</param>
        void LogQualityParameters<T>(ConstancyStepsResult<T> constancyStepsResult); 
    }
}
