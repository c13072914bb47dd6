using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing
{
    /// <summary>
    /// Cuts the sagittal slice that the Evvovik phantom steps measure on.
    /// </summary>
    public interface ISagittalSlicingStep
    {
        /// <summary>
        /// T carries no constraints here, unlike the slicing algorithms it may delegate to.
        /// </summary>
        SagittalSlicingResult ComputeSagittalSlice<T>(IVolume<T> volume, double slicePosition);
    }
}
