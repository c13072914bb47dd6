/*
 * Compares a yearly dose measurement against the value stored by an earlier reproducibility check
 * and computes the dose at the rotation center. If either dose is near zero, it logs errors and
 * returns the constancy and isocenter parameters as the defaults gave them, but still reports the
 * scaled dose computed up front. Exceptions are logged and turned into an invalid result.
 */
using System;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;
using Evvovik.DPEvaluation.Shared.Extensions;

namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy
{
    public sealed class DoseConstancyStep : IDoseConstancyStep
    {
        public DoseConstancyStep(
            ILoggingService<DoseConstancyStep> log = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<DoseConstancyStep>();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults();
        }

        private ILoggingService<DoseConstancyStep> Log { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }

        public DoseConstancyResult ComputeYearlyDoseConstancy(
            double measuredDose,
            DoseReproducibilityResult previousCheckResult,
            double focusDetectorDistance,
            double focusRotationCenterDistance,
            double radiatedDetectorWidth,
            double volumeDiameter)
        {
            try
            {
                Log.Info("performing dose check");
                var doseConstancy = ParameterDefaults.DoseConstancy();
                var isoCenterDose = ParameterDefaults.IsoCenterDose();

                // The dose is scaled by the ratio of focus-detector to focus-rotation-center
                // distance and by detector width over volume diameter. For example, dose 2,
                // distances 1000 and 500, width 100 and diameter 200 give 2 * 2 * 100 / 200 = 2.
                var doseInIsocenter = measuredDose * focusDetectorDistance / focusRotationCenterDistance *
                                      radiatedDetectorWidth / volumeDiameter;

                // Values within 1e-05 of zero count as missing. A null previous result or a
                // missing reproducibility value reads as 0.0 and also takes this branch.
                if (Math.Abs(measuredDose) < 1e-05 || Math.Abs(previousCheckResult?.DoseReproducibility?.Value ?? 0.0) < 1e-05)
                {
                    Log.Error($"wanting to perform dose check for yearly constancy test, but got dose measurement value: {measuredDose} and previous dose value: {previousCheckResult?.DoseReproducibility?.Value ?? 0}");
                    Log.Error("assuming wrong QualityCheckInfo, continuing as if monthly constancy check was requested");
                }
                else
                {
                    // The earlier reproducibility value becomes the reference, and the new
                    // measurement is set as the value compared against it.
                    doseConstancy.Reference = previousCheckResult?.DoseReproducibility?.Value ?? 0.0;
                    doseConstancy.Value = measuredDose;

                    Log.Info($"Dose constancy check: {doseConstancy.Prettify(measuredDose)}");

                    doseInIsocenter = measuredDose * focusDetectorDistance / focusRotationCenterDistance *
                                      radiatedDetectorWidth / volumeDiameter;

                    // Only this branch writes the isocenter parameter; the near-zero branch leaves
                    // it at its default.
                    isoCenterDose.Value = doseInIsocenter;

                    Log.Info($"Dose in rotation center: {isoCenterDose.Prettify(doseInIsocenter)}");
                }

                return new DoseConstancyResult(doseConstancy, doseInIsocenter, isoCenterDose, measuredDose);
            }
            catch (Exception exception)
            {
                Log.Error(exception,
                    $"Unexpected exception calculating the yearly dose constancy: {exception.Message}");
                return new DoseConstancyResult(exception);
            }
        }
    }
}
