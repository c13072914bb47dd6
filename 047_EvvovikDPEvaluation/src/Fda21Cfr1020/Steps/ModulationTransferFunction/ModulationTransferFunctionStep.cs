/*
 * Computes MTF10 and MTF50 from the sagittal slice inside the given region through the native
 * wrapper, and stores each in a parameter from the quality defaults. The result also carries the
 * curve and its frequencies, trimmed to the leading part where values keep strictly falling. The
 * collaborators can be injected, with defaults built from the volume size. Any exception is logged
 * and returned as an invalid result with its message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ModulationTransferFunction
{
	[ExcludeFromCodeCoverage]
	public sealed class ModulationTransferFunctionStep : IModulationTransferFunctionStep
	{
		public ModulationTransferFunctionStep(
			VolumeSize volumeSize,
			[CanBeNull] ILoggingService<ModulationTransferFunctionStep> log = null,
			[CanBeNull] I21Cfr1020Wrapper nativeWrapper = null,
			[CanBeNull] IQualityParameterDefaults parameterDefaults = null
			)
		{
			Log = log ?? new LoggingService<ModulationTransferFunctionStep>();
			NativeWrapper = nativeWrapper ?? new Fda21Cfr1020Wrapper();
			ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
		}

		private ILoggingService<ModulationTransferFunctionStep> Log { get; }
		private I21Cfr1020Wrapper NativeWrapper { get; }
		private IQualityParameterDefaults ParameterDefaults { get; }

		public ModulationTransferFunctionResult ComputeModulationTransferFunction(IVolumeSlice<float> sagittalSlice,
			[NotNull] RoiBaseClass mtf10Roi)
		{
			try
			{

				var mtf10 = ParameterDefaults.ModulationTransferFunction10();
				var mtf50 = ParameterDefaults.ModulationTransferFunction50();

				var mtfResult = NativeWrapper.CalcMtf(sagittalSlice, mtf10Roi);
				mtf10.Value = mtfResult.Mtf10;
				// The log line shows each value against its acceptance, and the parameter Value is
				// set first.
				Log.Info($"mtf10 check: {mtf10.PrettyPrintAcceptance(mtfResult.Mtf10)}");
				mtf50.Value = mtfResult.Mtf50;
				Log.Info($"mtf50 check: {mtf50.PrettyPrintAcceptance(mtfResult.Mtf50)}");


				var curveList = new List<double>();
				var frequenciesList = new List<double>();

				// Starting at double.MaxValue lets a finite first point through. Each later point
				// is kept only while it is strictly below the last kept one, and the first equal
				// or higher value ends the copy. For example, curve 1.0, 0.8, 0.5, 0.6, 0.3 keeps
				// 1.0, 0.8, 0.5 and their frequencies. An empty curve gives empty lists.
				var minValue = double.MaxValue;
				for (int i = 0; i < mtfResult.Curve.Length; i++)
				{
					var value = mtfResult.Curve[i];
					if (value < minValue)
					{
						curveList.Add(mtfResult.Curve[i]);
						// Frequencies is indexed in step with Curve, so it needs at least as many
						// entries as the kept prefix. A shorter array throws, and the catch below
						// turns that into an invalid result.
						frequenciesList.Add(mtfResult.Frequencies[i]);
						minValue = value;
					}
					else break;
				}

				return new ModulationTransferFunctionResult(mtf10, mtf50, curveList, frequenciesList);
			}
			catch (Exception e)
			{
				Log.Error(e, "Unexpected exception computing the modulation transfer function quality parameter: " + e.Message);
				return new ModulationTransferFunctionResult(e);
			}
		}
	}
}
