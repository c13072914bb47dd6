using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection
{
    /// <summary>
    /// Predefined Regions of interest for a specific volume size.
    /// </summary>
    public interface IVolumeSizeDependantRois
    {
        /// <summary>
        /// Contrast >1 mm ROIs.
        /// </summary>
        ContrastRegionsOfInterest ContrastScale { get; }

        /// <summary>
        /// 1 mm MTF 10 ROI.
        /// </summary>
        RoiBaseClass ModulationTransferFunction10 { get; }
        /// <summary>
        /// Schreiber algorithm for threshold calculation.
        /// </summary>
        RoiBaseClass ThresholdCalculation { get; }
    }
}
