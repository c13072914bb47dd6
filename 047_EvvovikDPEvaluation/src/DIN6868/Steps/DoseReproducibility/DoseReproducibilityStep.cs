/*
 * Records the mean measured dose as both the reference and the value of the reproducibility
 * parameter, then scales it to the dose at the rotation center using the geometry settings.
 * Exceptions are logged and turned into an invalid result.
 */
using System;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.Shared.Extensions;

namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility
{
    public sealed class DoseReproducibilityStep : IDoseReproducibilityStep
    {
        public DoseReproducibilityStep(
            ILoggingService<DoseReproducibilityStep> log = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<DoseReproducibilityStep>();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults();
        }
        
        private ILoggingService<DoseReproducibilityStep> Log { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }

        public DoseReproducibilityResult ComputeDoseReproducibility(
            double meanMeasuredDose,
            double focusDetectorDistance,
            double focusRotationCenterDistance,
            double radiatedDetectorWidth,
            double volumeDiameter)
        {
            try
            {
                Log.Info("performing dose check");
                var doseReproducibility = ParameterDefaults.DoseReproducibility();
                var isoCenterDose = ParameterDefaults.IsoCenterDose();

                // Reference and value are the same measurement, so this check sets the baseline
                // that a later yearly constancy check reads back.
                doseReproducibility.Reference = meanMeasuredDose;
                doseReproducibility.Value = meanMeasuredDose;
                Log.Info($"Dose quality check: {doseReproducibility.Prettify(meanMeasuredDose)}");

                // Uses the same scaling as the constancy step. A zero distance or diameter yields
                // infinity or NaN through double division rather than an exception.
                var doseInIsocenter = meanMeasuredDose * focusDetectorDistance / focusRotationCenterDistance * radiatedDetectorWidth / volumeDiameter;

                // The parameter receives the value rounded to float, while the returned result
                // keeps the double.
                isoCenterDose.Value = (float) doseInIsocenter;
                Log.Info($"Dose in rotation center: {isoCenterDose.Prettify(doseInIsocenter)}");
                return new DoseReproducibilityResult(doseInIsocenter, doseReproducibility, isoCenterDose, meanMeasuredDose);
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception calculating the dose reproducibility: {exception.Message}");
                return new DoseReproducibilityResult(exception);
            }
        }

    }
}
