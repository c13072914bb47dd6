/*
 * Supplies the fixed starting regions for a 17x13 volume: two contrast regions, an MTF10 region, a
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
    /// Roi default values for Evvovik application, volume size: 17x13
    /// </summary>
    [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Be able to use augmented expression body lambda notation")]
    public sealed class RoiDefaults17x13 : IVolumeSizeDependantRois
    {
        public RoiDefaults17x13(IImageSize sliceSize, 
                                IPixelSize pixelSize)
        {
            Contrast = new ContrastRegionsOfInterest(new RoiBaseClass(-28.0, -42.0, 3.2, 3.2), 
                                                     new RoiBaseClass(16.6, -31.0, 3.2, 3.2));

            ModulationTransferFunction10 = new RoiBaseClass(6.5, -25.0, 8, 8);

            ProjectionImage = new RoiBaseClass(-20.0, -35.0, 10, 10);

            // Shares its position with the second contrast region (Pom).
            SignalToNoiseRatio = new RoiBaseClass(16.6, -31.0, 6.4, 10.0);

            var sliceWidth = sliceSize.Width * pixelSize.Width;
            var sliceHeight = sliceSize.Height * pixelSize.Height;

            // Unlike the 8x8 and 11x10 defaults, the band is shifted by -0.2 of the slice height.
            // For a 100 by 80 slice it starts at (-40, -16) with size 80 by 8.
            ThresholdCalculation = new RoiBaseClass(-0.4 * sliceWidth, -0.2 * sliceHeight, sliceWidth * 0.8, sliceHeight * 0.1);
        }

        public ContrastRegionsOfInterest Contrast { get; }

        public RoiBaseClass ModulationTransferFunction10 { get; }

        public RoiBaseClass ProjectionImage { get; }

        public RoiBaseClass SignalToNoiseRatio { get; }

        public RoiBaseClass ThresholdCalculation { get; }
    }
}
