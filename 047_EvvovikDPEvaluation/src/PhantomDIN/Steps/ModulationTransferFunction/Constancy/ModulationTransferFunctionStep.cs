/*
 * Runs the basic MTF step as a constancy check. It calls the decorated step with the bounds from
 * the tuple. It then sets the MTF50 reference to the MTF50 of a prior result (the tuple's Factory)
 * when one is given, otherwise to the value just measured. A null MTF50 value or reference is
 * turned into 0. Any exception from the decorated step or from this post-processing is logged and
 * returned as an invalid result instead of being thrown.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction.Constancy
{
    public sealed class ModulationTransferFunctionStep : IModulationTransferFunctionStep
    {
        public ModulationTransferFunctionStep(
            ModulationTransferFunction.IModulationTransferFunctionStep decoratedStep = null,
            IPhantomDINWrapper nativeWrapper = null,
            ILoggingService<ModulationTransferFunctionStep> log = null)
        {
            Log = log ?? new LoggingService<ModulationTransferFunctionStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
            // The default decorated step gets the same wrapper instance this class holds, so both
            // use one native wrapper.
            DecoratedStep = decoratedStep ?? new ModulationTransferFunction.ModulationTransferFunctionStep(nativeWrapper: NativeWrapper);
        }

        private ModulationTransferFunction.IModulationTransferFunctionStep DecoratedStep { get; }
        private ILoggingService<ModulationTransferFunctionStep> Log { get; }
        private IPhantomDINWrapper NativeWrapper { get; }

        /// <inheritdoc />
        public ModulationTransferFunctionResult ComputeModulationTransferFunction(
            IVolumeSlice<float> axialSlice,
            (ModulationTransferFunctionResult Factory, RegionOfInterestBounds Bounds) @params,
            ParamBaseClass defaultParamMtf10,
            ParamBaseClass defaultParamMtf50,
            bool renderRegionsOfInterest = false
        )
        {
            try
            {
                var mtfResult = DecoratedStep.ComputeModulationTransferFunction(
                    axialSlice,
                    @params.Bounds,
                    defaultParamMtf10,
                    defaultParamMtf50,
                    renderRegionsOfInterest
                );

                // Example: if Factory is present but its MTF50 is null, the reference is 0. If
                // Factory is null, the reference is the current MTF50 value, or 0 when that is
                // null.
                var reference = @params.Factory != null
                    ? @params.Factory.ModulationTransferFunction50?.Value ?? 0
                    : mtfResult.ModulationTransferFunction50.Value ?? 0;

                // This also runs when the decorated step returned an invalid result; that result's
                // IsValid and messages are kept, and only the MTF50 fields change.
                mtfResult.ModulationTransferFunction50.Reference = reference;
                // Turns a missing value into 0, so the log line and the caller always see a
                // number.
                mtfResult.ModulationTransferFunction50.Value = mtfResult.ModulationTransferFunction50.Value ?? 0;

                Log.Info("MTF50 constancy check: "
                         + mtfResult.ModulationTransferFunction50.Prettify(mtfResult.ModulationTransferFunction50
                             .Value));

                return mtfResult;
            }
            catch (Exception ex)
            {
                // The error result carries the exception message as its validation message.
                Log.Error(ex, "Unexpected exception calculating the modulation transfer function: " + ex.Message);
                return new ModulationTransferFunctionResult(ex);
            }
        }
    }
}
