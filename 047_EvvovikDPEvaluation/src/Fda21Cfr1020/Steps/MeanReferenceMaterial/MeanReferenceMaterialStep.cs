/*
 * Measures the mean of the sagittal slice inside the two contrast regions and stores each mean in
 * a parameter from the quality defaults for the volume size. The logger, native wrapper and
 * defaults can be injected; any null is replaced by a default instance. Any exception raised while
 * fetching defaults, computing or logging is logged and becomes an invalid result carrying its
 * message, so the caller receives a result rather than an exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.MeanReferenceMaterial
{
	[ExcludeFromCodeCoverage]
	public sealed class MeanReferenceMaterialStep : IMeanReferenceMaterialStep
	{
		public MeanReferenceMaterialStep(VolumeSize volumeSize, [CanBeNull] ILoggingService<MeanReferenceMaterialStep> log = null,
			[CanBeNull] I21Cfr1020Wrapper nativeWrapper = null,
			[CanBeNull] IQualityParameterDefaults parameterDefaults = null)
		{
			Log = log ?? new LoggingService<MeanReferenceMaterialStep>();
			NativeWrapper = nativeWrapper ?? new Fda21Cfr1020Wrapper();
			ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
		}

		private ILoggingService<MeanReferenceMaterialStep> Log { get; }
		private I21Cfr1020Wrapper NativeWrapper { get; }
		private IQualityParameterDefaults ParameterDefaults { get; }

		public MeanReferenceMaterialResult ComputeMeanReferenceMaterial(IVolumeSlice<float> sagittalSlice,
			[NotNull] ContrastRegionsOfInterest contrastRegionsOfInterest)
		{
			try
			{
				// The parameters come from the defaults, and only their Value is overwritten below
				// with the measured means.
				var meanReferenceMaterial1 = ParameterDefaults.MeanReferenceMaterial1();
				var meanReferenceMaterial2 = ParameterDefaults.MeanReferenceMaterial2();

				// The Pa6 region feeds material 1, and the Pom region feeds material 2.
				double value1 = NativeWrapper.CalcMean(sagittalSlice, contrastRegionsOfInterest.Pa6);
				double value2 = NativeWrapper.CalcMean(sagittalSlice, contrastRegionsOfInterest.Pom);

				meanReferenceMaterial1.Value = value1;
				meanReferenceMaterial2.Value = value2;

				// Acceptance of each value is only reported in the log here and does not affect
				// the returned validity.
				Log.Info($"mean CT number check: material1: {meanReferenceMaterial1.PrettyPrintAcceptance(value1)}");
				Log.Info($"mean CT number check: material2: {meanReferenceMaterial2.PrettyPrintAcceptance(value2)}");
				// No messages are passed, so this result reports IsValid true.
				return new MeanReferenceMaterialResult(meanReferenceMaterial1, meanReferenceMaterial2);
			}
			catch (Exception e)
			{
				Log.Error(e, "Unexpected exception computing the mean reference material quality parameters: " + e.Message);
				return new MeanReferenceMaterialResult(e);
			}
		}
	}
}
