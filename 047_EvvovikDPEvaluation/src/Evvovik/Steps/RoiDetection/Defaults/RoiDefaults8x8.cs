/*
 * Supplies the fixed starting regions for an 8x8 volume: two contrast regions, an MTF10 region, a
 * projection-image region and an SNR region. It adds a threshold band sized from the slice.
 * RoiDetectionStep feeds these to the native optimisation and also returns them as its fallback.
 */
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Roi default values for Evvovik application, volume size: 8x8
    /// </summary>
    [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Be able to use augmented expression body lambda notation")]
    public sealed class RoiDefaults8x8 : IVolumeSizeDependantRois
    {
        public RoiDefaults8x8(IImageSize sliceSize,
                              IPixelSize pixelSize)
        {
            Contrast = new ContrastRegionsOfInterest(new RoiBaseClass(-31.4, -12.2, 3.2, 3.2),
                                                     new RoiBaseClass(11.0, 3.5, 3.2, 3.2));

            ModulationTransferFunction10 = new RoiBaseClass(2.6, 3.0, 8, 8);

            // Same projection-image region as the 11x10 defaults.
            ProjectionImage = new RoiBaseClass(-40.0, -15.0, 10, 10);

            // Close to, but not at the same position as, the second contrast region.
            SignalToNoiseRatio = new RoiBaseClass(10.2, 3.4, 6.4, 10.0);

            var sliceWidth = sliceSize.Width * pixelSize.Width;
            var sliceHeight = sliceSize.Height * pixelSize.Height;

            // A band 0.8 of the slice width wide, starting at -0.4 of it, and 0.1 of the height
            // tall. For a 100 by 80 slice that is position (-40, 0) with size 80 by 8.
            ThresholdCalculation = new RoiBaseClass(-0.4 * sliceWidth, 0, sliceWidth * 0.8, sliceHeight * 0.1); 
        }

        public ContrastRegionsOfInterest Contrast { get; }

        public RoiBaseClass ModulationTransferFunction10 { get; }

        public RoiBaseClass ProjectionImage { get; }

        public RoiBaseClass SignalToNoiseRatio { get; }

        public RoiBaseClass ThresholdCalculation { get; }
    }
}
