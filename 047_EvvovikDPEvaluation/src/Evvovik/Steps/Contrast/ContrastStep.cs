namespace Evvovik.DPEvaluation.Evvovik.Steps.Contrast
{
    using System;

    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.Common.Interop;
    using global::Evvovik.DPEvaluation.Common.Logging;
    using global::Evvovik.DPEvaluation.Shared;
    using global::Evvovik.DPEvaluation.Shared.Extensions;
    using global::Evvovik.DPEvaluation.Evvovik.Configuration;
    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IContrastStep"/> interface.
    /// </summary>
    public sealed class ContrastStep : IContrastStep
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastStep"/> class.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <param name="log">The log.</param>
        /// <param name="nativeWrapper">The native wrapper.</param>
        /// <param name="parameterDefaults">The parameter defaults.</param>
        /// <exception cref="NotSupportedException">Will be thrown if a <paramref name="volumeSize"/> is unsupported.</exception>
        public ContrastStep(
            VolumeSize volumeSize,
            ILoggingService<ContrastStep> log = null,
            IEvvovikWrapper nativeWrapper = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            // Each dependency falls back to a default only when none is injected.
            this.Log = log ?? new LoggingService<ContrastStep>();
            this.NativeWrapper = nativeWrapper ?? new EvvovikWrapper();
            // The contrast limits depend on volumeSize only when no defaults object is injected.
            this.ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private ILoggingService<ContrastStep> Log { get; }

        /// <summary>
        /// Gets the native wrapper.
        /// </summary>
        /// <value>
        /// The native wrapper.
        /// </value>
        private IEvvovikWrapper NativeWrapper { get; }

        /// <summary>
        /// Gets the parameter defaults.
        /// </summary>
        /// <value>
        /// The parameter defaults.
        /// </value>
        private IQualityParameterDefaults ParameterDefaults { get; }

        /// <summary>
        /// Computes the contrast.
        /// </summary>
        /// <param name="sagittalSlice">The sagittal slice.</param>
        /// <param name="contrastRois">The contrast regions of interest.</param>
        /// <returns>
        /// The contrast result.
        /// </returns>
        public ContrastResult ComputeContrast(IVolumeSlice<float> sagittalSlice, ContrastRegionsOfInterest contrastRois)
        {
            try
            {
                // compute and return contrast
                var contrast = this.ParameterDefaults.Contrast();
                // Contrast is measured on the sagittal slice between the Pa6 and Pom regions. A
                // null contrastRois or slice fails here and ends in the catch below.
                var contrastValue = this.NativeWrapper.CalcContrast(sagittalSlice, contrastRois.Pa6, contrastRois.Pom);
                // Value is stored on this call's own parameter instance, which the factory creates
                // anew each time.
                contrast.Value = contrastValue;
                var contrastAcceptance = contrast.PrettyPrintAcceptance(contrastValue);
                this.Log.Info("contrast check: " + contrastAcceptance);
                return new ContrastResult(contrast);
            }
            catch (Exception exception)
            {
                // All failures are logged and returned as an invalid result, so callers need to
                // check IsValid rather than catch.
                this.Log.Error(exception, "Unexpected exception computing the contrast quality parameter: " + exception.Message);
                return new ContrastResult(exception);
            }
        }
    }
}
