/*
 * Computes the MTF of an axial slice through the native wrapper. It first checks the two default
 * parameter objects. It then asks the wrapper for the best MTF between a lower and an upper ROI
 * bound, and falls back to the lower bound when no ROI is found. That fallback adds a validation
 * message, which makes the result invalid. MTF10 and MTF50 are written into the parameter objects
 * the caller passed in. Both search bounds can then be drawn into the slice. Exceptions are logged
 * and returned as an invalid result.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction
{
    public sealed class ModulationTransferFunctionStep : IModulationTransferFunctionStep
    {
        public ModulationTransferFunctionStep(ILoggingService<ModulationTransferFunctionStep> log = null,
            IPhantomDINWrapper nativeWrapper = null)
        {
            Log = log ?? new LoggingService<ModulationTransferFunctionStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
        }

        private ILoggingService<ModulationTransferFunctionStep> Log { get; }
        private IPhantomDINWrapper NativeWrapper { get; }

        /// <inheritdoc />
        public ModulationTransferFunctionResult ComputeModulationTransferFunction(
            IVolumeSlice<float> axialSlice,
            RegionOfInterestBounds mtfSearchRange,
            global::Evvovik.Phobos.Common.ParamBaseClass defaultParamMtf10,
            global::Evvovik.Phobos.Common.ParamBaseClass defaultParamMtf50,
            bool renderRegionsOfInterest = false)
        {
            // Stays null unless no ROI is found; passing null to the result constructor means
            // valid.
            List<string> validationMessages = null;
            try
            {
                Log.Info("MTF calculation");

                // Returns an invalid result early, before any native call, when either parameter
                // object is missing.
                if (defaultParamMtf10 == null || defaultParamMtf50 == null)
                {
                    return new ModulationTransferFunctionResult(new ArgumentNullException("defaultParam"));
                }
                // These alias the caller's objects, so the Value and Reference set below also
                // change the caller's instances; calling again with the same objects overwrites
                // them.
                var param10 = defaultParamMtf10;
                var param50 = defaultParamMtf50;

                var result = NativeWrapper.CalcOptimalMtf(
                    axialSlice,
                    mtfSearchRange.LowerBound,
                    mtfSearchRange.UpperBound,
                    renderRegionsOfInterest);
                // When the search finds no ROI, the lower bound is reported as the region used,
                // and the validation message marks the result invalid.
                if (result.UsedRoi == null)
                {
                    validationMessages = new List<string> {"No suitable ROI for mtf calculation found"};
                    result.UsedRoi = mtfSearchRange.LowerBound;
                }

                // 0.5 out of bounds
                if (Math.Abs(result.Mtf.Mtf50) < 0.00001)
                {
                    // An MTF50 within 1e-5 of zero is only logged; it is still stored below and
                    // does not by itself invalidate the result.
                    Log.Info($"MTF50 quality check: {result.Mtf.Mtf50}");
                }

                param10.Value = result.Mtf.Mtf10;

                // Reference and value are both set to the measured MTF50, so this step alone
                // compares MTF50 with itself; the constancy step replaces the reference
                // afterwards.
                param50.Reference = result.Mtf.Mtf50;
                param50.Value = result.Mtf.Mtf50;

                Log.Info("MTF10 quality check: " + param10.Prettify(result.Mtf.Mtf10));

                // Drawing happens after the values are taken, and it marks the two search bounds,
                // not the ROI actually used.
                if (renderRegionsOfInterest)
                {
                    NativeWrapper.RenderROIToImage(axialSlice, mtfSearchRange.LowerBound);
                    NativeWrapper.RenderROIToImage(axialSlice, mtfSearchRange.UpperBound);
                }
                return new ModulationTransferFunctionResult(
                    result.Mtf.Curve,
                    result.Mtf.Frequencies,
                    param10,
                    param50,
                    result.UsedRoi,
                    validationMessages
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unexpected exception calculating the modulation transfer function: " + ex.Message);
                return new ModulationTransferFunctionResult(ex);
            }
        }
    }
}
