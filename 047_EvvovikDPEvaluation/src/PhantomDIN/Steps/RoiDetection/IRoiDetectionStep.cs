using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// DIN detects all ROIs inside of a given axial volume slice from different positions (different ROI layout for each step).
    /// </summary>
    public interface IRoiDetectionStep
    {
        /// <summary>
        /// Compute Layout - Regions of Interest
        /// </summary>
        /// <param name="axialSlice">Axial volume slice.</param>
        /// <param name="averagedAxialSlice">Averaged axial volume slice.</param>
        /// <param name="params">Volume size, parameterized PixelOffset and modulation transfer function 10 threshold for BB lower left position calculation.</param>
        /// <param name="mtfThreshold">Modulation transfer function 10 threshold for BB lower left position calculation</param>
        /// <param name="useLowerEdge">Only 2 available ROIs are located in DIN Phantom so we need to specify which one to take (edge selection).</param>
        /// <returns>Detected Steps ROIs (Spatial Resolution, Contrast To Noise Ratio, Modulation Transfer Function and Homogeneity) from given volume slices.</returns>
        RoiDetectionResult DetectDinRegionsOfInterest(IVolumeSlice<float> axialSlice, IVolumeSlice<float> averagedAxialSlice,
            (VolumeSize volumeSize, uint numberOfPixelsToCrop, double volumeDiameterMm) @params, double mtfThreshold = 10.0, bool useLowerEdge = true);
    }

    /// <summary>
    /// Regions of interest for a specific volume size.
    /// </summary>
    public interface IVolumeSizeDependantRois
    {
        /// <summary>
        /// Contrast noise ratio
        /// </summary>
        RegionOfInterestBounds ContrastToNoiseRatio { get; }
        /// <summary>
        /// Homogeneity roi
        /// </summary>
        RegionOfInterestLayout Homogeneity { get; }
        /// <summary>
        /// Modulation transfer function
        /// </summary>
        RegionOfInterestBounds ModulationTransferFunction { get; }
    }
}
