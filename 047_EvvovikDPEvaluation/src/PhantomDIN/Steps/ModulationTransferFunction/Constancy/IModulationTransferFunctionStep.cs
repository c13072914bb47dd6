using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction.Constancy
{
    /// <summary>
    /// Interface for the modulation transfer function calculation for PhantomDIN. This interface is for separating Acceptance from Constancy steps.
    /// </summary>
    public interface IModulationTransferFunctionStep
    {
        /// <summary>
        ///  Computes the Modulation Transfer Function 10% (and 50%) cutoff frequency.
        /// </summary>
        /// <param name="axialSlice">Volume slice for the evaluation.</param>
        /// <param name="params">Types of the input parameters.</param>
        /// <param name="defaultParamMtf10">Default volume size dependant parameter for MTF at 10%.</param>
        /// <param name="defaultParamMtf50">Default volume size dependant parameter for MTF at 50%.</param>
        /// <param name="renderRegionsOfInterest">True to render Regions of Interest in given image.</param>
        ModulationTransferFunctionResult ComputeModulationTransferFunction(IVolumeSlice<float> axialSlice, (ModulationTransferFunctionResult Factory, RegionOfInterestBounds Bounds) @params,
            ParamBaseClass defaultParamMtf10, ParamBaseClass defaultParamMtf50, bool renderRegionsOfInterest = false);
    }
}
