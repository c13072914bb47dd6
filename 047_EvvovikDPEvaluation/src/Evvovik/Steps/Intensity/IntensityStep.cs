namespace Evvovik.DPEvaluation.Evvovik.Steps.Intensity
{
    using System;
    using System.Collections.Generic;

    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.Common.Interop;
    using global::Evvovik.DPEvaluation.Common.Logging;
    using global::Evvovik.DPEvaluation.Shared.Extensions;
    using global::Evvovik.DPEvaluation.Evvovik.Configuration;
    using global::Evvovik.Phobos.Common;
    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IIntensityStep"/> interface.
    /// </summary>
    public sealed class IntensityStep : IIntensityStep
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityStep"/> class.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <param name="log">The log.</param>
        /// <param name="nativeWrapper">The native wrapper.</param>
        /// <param name="parameterDefaults">The parameter defaults.</param>
        /// <exception cref="NotSupportedException">Will be thrown if a <paramref name="volumeSize"/> is unsupported.</exception>
        public IntensityStep(
            VolumeSize volumeSize,
            ILoggingService<IntensityStep> log = null,
            IEvvovikWrapper nativeWrapper = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            // Each dependency is created here only when none is injected, so tests can pass fakes
            // for the log, the native wrapper and the limits.
            this.Log = log ?? new LoggingService<IntensityStep>();
            this.NativeWrapper = nativeWrapper ?? new EvvovikWrapper();
            // Acceptance limits depend on volumeSize only through this defaults object. When an
            // instance is injected, volumeSize is not used at all.
            this.ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private ILoggingService<IntensityStep> Log { get; }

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
        /// Computes the projection image average intensity.
        /// </summary>
        /// <param name="projectionImage">The projection image.</param>
        /// <param name="projectionImageRoi">The projection image region of interest.</param>
        /// <param name="renderRegionsOfInterest">If <c>true</c> renders the region of interest in image processing.</param>
        /// <returns>
        /// The intensity step result.
        /// </returns>
        public IntensityResult ComputeProjectionImageIntensity<T>(
            IImage<T> projectionImage,
            RoiBaseClass projectionImageRoi,
            bool renderRegionsOfInterest)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            try
            {
                // The factory returns a fresh parameter on every call, so setting Value below
                // never leaks into another result.
                var projectionImageIntensity = this.ParameterDefaults.ProjectionImageQuality();
                // Only ushort and float pixel types are measured. T is matched at run time because
                // the native wrapper has separate overloads for each type.
                if (projectionImage is IImage<ushort> ui16Image)
                {
                    var projectionImageIntensityValue = this.NativeWrapper.CalcMean(ui16Image, projectionImageRoi);
                    var intensityAcceptance = projectionImageIntensity.PrettyPrintAcceptance(projectionImageIntensityValue);
                    this.Log.Info("intensity check: " + intensityAcceptance);
                    projectionImageIntensity.Value = projectionImageIntensityValue;
                    // The ROI is drawn into the image passed in, after the mean has been taken, so
                    // the drawn outline cannot affect the measured value.
                    if (renderRegionsOfInterest)
                    {
                        this.NativeWrapper.RenderROIToImage(ui16Image, projectionImageRoi);
                    }
                }
                else if (projectionImage is IImage<float> flpImage)
                {
                    var projectionImageIntensityValue = this.NativeWrapper.CalcMean(flpImage, projectionImageRoi);
                    var intensityAcceptance = projectionImageIntensity.PrettyPrintAcceptance(projectionImageIntensityValue);
                    this.Log.Info("intensity check: " + intensityAcceptance);
                    projectionImageIntensity.Value = projectionImageIntensityValue;
                    if (renderRegionsOfInterest)
                    {
                        this.NativeWrapper.RenderROIToImage(flpImage, projectionImageRoi);
                    }
                }
                else
                {
                    const string errorText = "Unsupported projection image pixel precision";
                    this.Log.Error(errorText);
                    // An unsupported pixel type does not throw. It returns an invalid result that
                    // carries the parameter with its Value left unset.
                    return new IntensityResult(projectionImageIntensity, new List<string> { errorText });
                }

                return new IntensityResult(projectionImageIntensity);
            }
            catch (Exception exception)
            {
                // Any failure, including one inside the native wrapper, is logged and turned into
                // an invalid result, so this method does not throw.
                this.Log.Error(exception, "Unexpected exception computing the projection image intensity quality parameter: " + exception.Message);
                return new IntensityResult(exception);
            }
        }
    }
}
