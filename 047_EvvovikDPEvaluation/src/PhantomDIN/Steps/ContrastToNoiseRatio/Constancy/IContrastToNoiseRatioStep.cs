using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio.Constancy
{
    /// <summary>
    /// Interface for the contrast-to-noise ratio calculation for PhantomDIN. This interface is for separating Acceptance from Constancy steps.
    /// </summary>
    public interface IContrastToNoiseRatioStep
    {
        /// <summary>
        /// Compute Contrast-to-noise ratio.
        /// </summary>
        /// <param name="averagedAxialSlice">Volume slice for the evaluation.</param>
        /// <param name="params">Types of the input parameters.</param>
        /// <param name="defaultParam">Defines the default parameter values for general contrast to noise parameter, e.g UpeprTolerance, LowerTolerance, ...</param>
        /// <param name="renderRegionsOfInterest">True to render Regions of Interest in given image.</param>
        ContrastToNoiseRatioResult ComputeContrastToNoiseRatio(IVolumeSlice<float> averagedAxialSlice, (ContrastToNoiseRatioResult acceptancePhantomCnr, RegionOfInterestBounds contrastToNoiseRatio) @params, ParamBaseClass defaultParam, bool renderRegionsOfInterest);
    }
}
