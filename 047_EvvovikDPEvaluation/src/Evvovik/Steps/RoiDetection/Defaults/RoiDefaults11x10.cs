/*
 * Supplies the fixed starting regions for an 11x10 volume: two contrast regions, an MTF10 region,
 * a projection-image region and an SNR region. It adds a threshold band sized from the slice.
 * RoiDetectionStep feeds these to the native optimisation and also returns them as its fallback.
 */
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Roi default values for Evvovik application, volume size: 11x10
    /// </summary>
    [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Be able to use augmented expression body lambda notation")]
    public sealed class RoiDefaults11x10 : IVolumeSizeDependantRois
    {
        public RoiDefaults11x10(IImageSize sliceSize,
                                IPixelSize pixelSize)
        {
            Contrast = new ContrastRegionsOfInterest(new RoiBaseClass(-33.0, -28.0, 3.2, 3.2),
                                                     new RoiBaseClass(11.0, -8.0, 3.2, 3.2));

            ModulationTransferFunction10 = new RoiBaseClass(2.0, -9.0, 8, 8);

            ProjectionImage = new RoiBaseClass(-40.0, -15.0, 10, 10);

            // Shares its position with the second contrast region (Pom).
            SignalToNoiseRatio = new RoiBaseClass(11.0, -8.0, 6.4, 10.0);

            // Slice extent in physical units: pixel count times pixel size. For example, 500 px at
            // 0.2 gives 100.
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
