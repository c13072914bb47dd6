/*
 * Logs an AcceptanceStepsResult of any element type in two ways: as a steps summary and as quality
 * parameters.
 */
using Evvovik.DPEvaluation.UkHpaRpd065.Steps;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Summary
{
    public interface IAcceptanceCheckSummary
    {
        void LogStepsSummary<T>(AcceptanceStepsResult<T> constancyStepsResult);
        void LogQualityParameters<T>(AcceptanceStepsResult<T> constancyStepsResult);
    }
}
