/*
 * Computes the DIN homogeneity quality parameter for one axial slice. It takes a default
 * parameter, sets its value from the native homogeneity calculation over the given ROI layout and
 * diameter, and can draw the five layout ROIs into the slice. Exceptions are logged and returned
 * inside the result instead of being thrown.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.Shared.Extensions;

namespace Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity
{
    public sealed class HomogeneityStep : IHomogeneityStep
    {
        /// <summary>
        /// Each dependency is optional; a null argument falls back to a default implementation, so
        /// tests can inject substitutes.
        /// </summary>
        public HomogeneityStep(ILoggingService<HomogeneityStep> log = null, IPhantomDINWrapper nativeWrapper = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<HomogeneityStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults();
        }

        private ILoggingService<HomogeneityStep> Log { get; }
        private IPhantomDINWrapper NativeWrapper { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }

        /// <summary>
        /// Compute the homogeneity indicator on homogeneity axial slice
        /// </summary>
        /// <param name="homogeneityAxialSlice">Volume slice.</param>
        /// <param name="params">Types of the input parameters.</param>
        /// <param name="renderRegionsOfInterest">True to render Regions of Interest in given image.</param>
        /// <returns>HomogeneityResult</returns>
        public HomogeneityResult ComputeHomogeneityIndicator(IVolumeSlice<float> homogeneityAxialSlice,
            (double diameter, RegionOfInterestLayout layout) @params, bool renderRegionsOfInterest = false)
        {
            try
            {
                Log.Info("homogeneity test");

                // The default comes from the factory on every call; only its Value is overwritten
                // below.
                var homogeneity = ParameterDefaults.Homogeneity();
                // The diameter is narrowed from double to float for the native call.
                var homogeneityValue = NativeWrapper.CalcHomogeneity(homogeneityAxialSlice, @params.layout,
                    (float) @params.diameter);

                homogeneity.Value = homogeneityValue;
                Log.Info($"Homogeneity quality check: {homogeneity.Prettify(homogeneityValue)}");

                // Drawing happens after the calculation, so the rendered ROI marks do not enter
                // this homogeneity value.
                if (true == renderRegionsOfInterest)
                {
                    NativeWrapper.RenderROIToImage(homogeneityAxialSlice, @params.layout.Center);
                    NativeWrapper.RenderROIToImage(homogeneityAxialSlice, @params.layout.Lower);
                    NativeWrapper.RenderROIToImage(homogeneityAxialSlice, @params.layout.Upper);
                    NativeWrapper.RenderROIToImage(homogeneityAxialSlice, @params.layout.Left);
                    NativeWrapper.RenderROIToImage(homogeneityAxialSlice, @params.layout.Right);
                }

                return new HomogeneityResult(homogeneity);
            }
            catch (Exception e)
            {
                // Failures from the defaults factory, the native calculation or rendering end up
                // here, so callers must check the returned result for an error.
                Log.Error(e, "Unexpected exception calculating the homogeneity: " + e.Message);
                return new HomogeneityResult(e);
            }
        }
    }
}
