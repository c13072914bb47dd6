/*
 * Logs a ConstancyStepsResult of any element type both as a steps summary and as quality
 * parameters.
 */
using Evvovik.DPEvaluation.UkHpaRpd065.Steps;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Summary
{
    public interface IConstancyCheckSummary
    {
        void LogStepsSummary<T>(ConstancyStepsResult<T> constancyStepsResult);
        void LogQualityParameters<T>(ConstancyStepsResult<T> constancyStepsResult);
    }
}
