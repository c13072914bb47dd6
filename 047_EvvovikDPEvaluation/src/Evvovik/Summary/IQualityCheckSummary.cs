/*
 * Logs an EvvovikStepsResult in two separate ways: as a steps summary and as quality parameters.
 */
using Evvovik.DPEvaluation.Evvovik.Steps;

namespace Evvovik.DPEvaluation.Evvovik.Summary
{
    public interface IQualityCheckSummary
    {
        void LogStepsSummary(EvvovikStepsResult evvovikStepsResult);
        void LogQualityParameters(EvvovikStepsResult evvovikStepsResult);
    }
}
