using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio
{
    /// <summary>
    /// Interface for the contrast-to-noise ratio calculation
    /// </summary>
    public interface IContrastToNoiseRatioStep
    {
        /// <summary>
        /// Calculates the Contrast to Noise Ratio for a given slice
        /// </summary>
        /// <param name="averagedAxialSlice">Volume slice to calculate the metric for.</param>
        /// <param name="contrastToNoiseRatio">Region of interest containing the contrast-to-noise ratio metric for PhantomDIN.</param>
        /// <param name="defaultParam">Defines the default parameter values for general contrast to noise parameter, e.g UpeprTolerance, LowerTolerance, ...</param>
        /// <param name="renderRegionsOfInterest">True to render Regions of Interest in given image.</param>
        ContrastToNoiseRatioResult ComputeContrastToNoiseRatio(IVolumeSlice<float> averagedAxialSlice, RegionOfInterestBounds contrastToNoiseRatio, ParamBaseClass defaultParam, bool renderRegionsOfInterest);
    }
}
