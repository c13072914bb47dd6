/*
 * Computes the MTF quality parameters for one sagittal slice through the native wrapper. It fills
 * the MTF10 and MTF50 parameters from ParameterDefaults with the measured values and logs each
 * with its acceptance check. It also trims the returned curve to its leading, strictly falling
 * part. Any exception from the defaults, the native call or the trimming is logged and turned into
 * an error result rather than escaping.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.Evvovik.Steps.ModulationTransferFunction
{
    public sealed class ModulationTransferFunctionStep : IModulationTransferFunctionStep
    {
        public ModulationTransferFunctionStep(
            VolumeSize volumeSize,
            ILoggingService<ModulationTransferFunctionStep>? log = null,
            IEvvovikWrapper? nativeWrapper = null,
            IQualityParameterDefaults? parameterDefaults = null
        )
        {
            Log = log ?? new LoggingService<ModulationTransferFunctionStep>();
            NativeWrapper = nativeWrapper ?? new EvvovikWrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }


        private ILoggingService<ModulationTransferFunctionStep> Log { get; }

        private IEvvovikWrapper NativeWrapper { get; }

        private IQualityParameterDefaults ParameterDefaults { get; }


        public ModulationTransferFunctionResult ComputeModulationTransferFunction(IVolumeSlice<float> sagittalSlice,
                                                                                  RoiBaseClass mtf10Roi)
        {
            try
            {
                var mtf10 = ParameterDefaults.ModulationTransferFunction10();
                var mtf50 = ParameterDefaults.ModulationTransferFunction50();

                var mtf = NativeWrapper.CalcMtf(sagittalSlice, mtf10Roi);

                mtf10.Value = mtf.Mtf10;
                Log.Info($"mtf10 check: {mtf10.PrettyPrintAcceptance(mtf.Mtf10)}");

                mtf50.Value = mtf.Mtf50;
                Log.Info($"mtf50 check: {mtf50.PrettyPrintAcceptance(mtf.Mtf50)}");

                var magnitudes = new List<double>();
                var frequencies = new List<double>();

                // Holds the last kept curve value; starting at double.MaxValue lets the first
                // sample through. The loop copies samples while each is strictly below the
                // previous one and stops at the first that is not, which covers a rise, a plateau
                // or NaN. Example: the curve 1.0, 0.8, 0.5, 0.6, 0.3 keeps 1.0, 0.8 and 0.5 with
                // their frequencies.
                double currentFrequency = double.MaxValue;
                for (int i = 0; i < mtf.Curve.Length; i++)
                {
                    if (!(mtf.Curve[i] < currentFrequency))
                    {
                        break;
                    }

                    magnitudes.Add(mtf.Curve[i]);
                    // Frequencies is read at the same index as Curve. If it is shorter, the
                    // resulting IndexOutOfRangeException is caught below and becomes an error
                    // result.
                    frequencies.Add(mtf.Frequencies[i]);
                    currentFrequency = mtf.Curve[i];
                }

                return new ModulationTransferFunctionResult(mtf10, mtf50, magnitudes, frequencies);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Unexpected exception computing the modulation transfer function quality parameter: {ex.Message}");
                return new ModulationTransferFunctionResult(ex);
            }
        }
    }
}
