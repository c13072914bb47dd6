using Evvovik.DPEvaluation.Fda21Cfr1020.Steps;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Summary
{
    /// <summary>
    /// Logging the step acceptance summary and descriptions
    /// </summary>
    public interface IQualityCheckSummary
    {
        /// <summary>
        /// Log steps summary as well as meta data (software versions ...)
        /// </summary>
        /// <param name="evvovikStepsResult">Evvovik steps result</param>
        void LogStepsSummary(Fda21Cfr1020StepsResult evvovikStepsResult);
        /// <summary>
        /// Logs the quality parameters
        /// </summary>
        /// <param name="evvovikStepsResult">Evvovik steps result</param>
        void LogQualityParameters(Fda21Cfr1020StepsResult evvovikStepsResult);
    }
}
