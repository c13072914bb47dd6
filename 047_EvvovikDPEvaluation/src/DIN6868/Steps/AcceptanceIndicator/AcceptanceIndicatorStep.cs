/*
 * Computes the acceptance indicator from the dose at the rotation center, MTF50 and
 * contrast-to-noise ratio, and writes it into a fresh quality-indicator parameter taken from the
 * defaults. Zero inputs are caught first and get fixed results. Any exception is logged and turned
 * into an invalid result instead of being thrown.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.Shared.Extensions;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator
{
    public sealed class AcceptanceIndicatorStep : IAcceptanceIndicatorStep
    {
        /// <summary>
        /// A null logger or parameter set falls back to the default implementation.
        /// </summary>
        public AcceptanceIndicatorStep(
            ILoggingService<AcceptanceIndicatorStep> log = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<AcceptanceIndicatorStep>();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults();
        }

        private ILoggingService<AcceptanceIndicatorStep> Log { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }

        public AcceptanceIndicatorResult ComputeAcceptanceIndicator(IVolumeSlice<float> averagedAxialSlice, (double DoseInRotationCenter, double ModulationTransferFunction50, double ContrastToNoiseRatio) @params, double measuredDoseMean)
        {
            try
            {
                Log.Info("acceptance test");
                var acceptanceIndicator = ParameterDefaults.QualityIndicator();

                // MTF50 is checked first because the voxel size below divides by it; a zero gives
                // 0.0 whatever the other inputs are.
                if (@params.ModulationTransferFunction50 == 0)
                {
                    Log.Warning(
                        "Unable to compute acceptance indicator, because mtf50 is zero => ai = 0.0");
                    acceptanceIndicator.Value = 0.0;
                    return new AcceptanceIndicatorResult(acceptanceIndicator);
                }

                // A zero dose would make the division below divide by zero. If CNR is also zero
                // the result is 0.0; any other CNR gives positive infinity.
                if (@params.DoseInRotationCenter == 0)
                {
                    if (@params.ContrastToNoiseRatio == 0)
                    {
                        Log.Warning(
                            "Unable to compute acceptance indicator, because dose in rotation center and cnr is zero => ai = 0.0");
                        acceptanceIndicator.Value = 0.0;
                        return new AcceptanceIndicatorResult(acceptanceIndicator);
                    }

                    Log.Warning(
                        "Unable to compute acceptance indicator, because dose in rotation center is zero => ai = +inf");
                    acceptanceIndicator.Value = double.PositiveInfinity;
                    return new AcceptanceIndicatorResult(acceptanceIndicator);
                }

                // The voxel size is the inverse of twice MTF50: an MTF50 of 0.5 gives 1.0, and 1.0
                // gives 0.5.
                var voxelSizeMm = 1.0 / (2 * @params.ModulationTransferFunction50);

                // The indicator is CNR divided by dose times voxel size squared, then scaled by
                // 100. For example, CNR 2, dose 4 and voxel size 0.5 give 2 / (4 * 0.25) = 2,
                // which becomes 200.
                var result = @params.ContrastToNoiseRatio / (@params.DoseInRotationCenter * voxelSizeMm * voxelSizeMm);

                result *= 100;

                Log.Info(
                    $"measured dose: {measuredDoseMean} dose at rotation center: {@params.DoseInRotationCenter}");

                acceptanceIndicator.Value = result;
                Log.Info($"Quality indicator (Abnahmeindikator) check: {acceptanceIndicator.Prettify(result)}");

                return new AcceptanceIndicatorResult(acceptanceIndicator);
            }
            catch (Exception exception)
            {
                // The caller gets a result object carrying the exception message rather than a
                // thrown exception.
                Log.Error(exception,
                    $"Unexpected exception calculating the accpetance indicator: {exception.Message}");
                return new AcceptanceIndicatorResult(exception);
            }
        }
    }
}
