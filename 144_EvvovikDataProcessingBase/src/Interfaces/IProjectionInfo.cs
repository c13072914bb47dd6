using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Acquisition information of one projection (frame).
    /// </summary>
    public interface IProjectionInfo : IImageInfo
    {
        float ExposurekV { get; set; }

        float ExposurekV_Upper { get; set; }

        float ExposuremA { get; set; }

        FRAME_TYPE FrameTypeSi { get; set; }

        int Index { get; set; }

        int PartialExposureNumber { get; set; }

        int PartialImageNumber { get; set; }

        IProjectionMatrix ProjectionMatrix { get; set; }

        double TimeStamp { get; set; }

        int TotalProjections { get; set; }

        int TotalPartExposures { get; set; }

        int TotalPartImages { get; set; }

        float TDIFrequency { get; set; }
    }
}
