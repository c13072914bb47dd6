/*
 * Bundles step settings: an MTF threshold, a render flag, axial slice positions,
 * volume-size-dependent values, a lower-edge flag, and the crop and offset used around the kernel.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IStepsSettings
    {
        double MtfThreshold { get; }
        bool RenderRegionsOfInterest { get; }
        IAxialSlicePositions SlicePositions { get; }
        IVolumeSizeDependantSettings VolumeSizeDependant { get; }
        bool UseLowerEdge { get; }
        uint CropOffsetKernelDetection { get; }
        double NonAxialOffsetToKernelEdge { get; }

    }
}
