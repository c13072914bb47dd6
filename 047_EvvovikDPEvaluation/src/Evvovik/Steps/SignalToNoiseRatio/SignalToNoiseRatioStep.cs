/*
 * Measures the signal-to-noise ratio in one region of a sagittal slice. It takes the SNR parameter
 * from ParameterDefaults, sets its Value to what the native wrapper computes, logs the value with
 * its acceptance check and wraps it in a valid result. Any exception is logged and returned as an
 * invalid result carrying its message, so the pipeline goes on with the other measurements.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.Evvovik.Steps.SignalToNoiseRatio
{
    public sealed class SignalToNoiseRatioStep : ISignalToNoiseRatioStep
    {
        public SignalToNoiseRatioStep
        (
            VolumeSize volumeSize,
            ILoggingService<SignalToNoiseRatioStep>? log = null,
            IEvvovikWrapper? nativeWrapper = null,
            IQualityParameterDefaults? parameterDefaults = null
        )
        {
            Log = log ?? new LoggingService<SignalToNoiseRatioStep>();
            NativeWrapper = nativeWrapper ?? new EvvovikWrapper();
            // The parameter defaults depend on the volume size given at construction, not on the
            // slice being measured.
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }


        private ILoggingService<SignalToNoiseRatioStep> Log { get; }

        private IEvvovikWrapper NativeWrapper { get; }

        private IQualityParameterDefaults ParameterDefaults { get; }


        public SignalToNoiseRatioResult ComputeSignalToNoiseRatio(IVolumeSlice<float> sagittalSlice,
                                                                  RoiBaseClass snrRoi)
        {
            try
            {
                var result = ParameterDefaults.SignalToNoiseRatio();

                // A failure in the native calculation is caught below and becomes an invalid
                // result.
                var snrVal = NativeWrapper.CalcSnr(sagittalSlice, snrRoi);
                result.Value = snrVal;
                Log.Info($"snr check: {result.PrettyPrintAcceptance(snrVal)}");

                return new SignalToNoiseRatioResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Unexpected exception computing the signal to noise ratio quality parameter: {ex.Message}");
                return new SignalToNoiseRatioResult(ex);
            }
        }
    }
}
