/*
 * Takes a float sagittal slice and only the MTF10 region of interest, and returns a
 * ModulationTransferFunctionResult.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction
{
    public interface IModulationTransferFunctionStep
    {
        ModulationTransferFunctionResult ComputeModulationTransferFunction(IVolumeSlice<float> sagittalSlice, RoiBaseClass mtf10Roi);
    }
}
