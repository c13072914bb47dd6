/*
 * Groups regions of interest by volume size: contrast has its own ContrastRegionsOfInterest type,
 * while the other four are plain RoiBaseClass values.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection
{
    public interface IVolumeSizeDependantRois
    {
        ContrastRegionsOfInterest Contrast { get; }
        RoiBaseClass ModulationTransferFunction10 { get; }
        RoiBaseClass ProjectionImage { get; }
        RoiBaseClass SignalToNoiseRatio { get; }
        RoiBaseClass ThresholdCalculation { get; }
    }
}
