using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;

namespace Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity
{
    /// <summary>
    /// Homogeneity check on one axial slice. HomogeneityStep reports failures inside the returned
    /// HomogeneityResult instead of throwing, so callers must check the result.
    /// </summary>
    public interface IHomogeneityStep
    {
        /// <summary>
        /// Compute the Homogeneity on averaged axial slice
        /// </summary>
        /// <param name="homogeneityAxialSlice">Axial volume slice</param>
        /// <param name="params">Types of the input parameters.</param>
        /// <param name="renderRegionsOfInterest">True to render Regions of Interest in given image.</param>
        /// <returns>HomogeneityResult</returns>
        HomogeneityResult ComputeHomogeneityIndicator(IVolumeSlice<float> homogeneityAxialSlice,
            (double diameter, RegionOfInterestLayout layout) @params, bool renderRegionsOfInterest = false);
    }
}
