using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IReconstructedImage<T> : IImage<T>
    {
        int DoseAreaProduct { get; set; }

        float ExposuremA { get; set; }

        float ExposurekV { get; set; }

        LRDescriptionType LRDescription { get; set; }

        int[] PixelCoordinateOrigin { get; set; }

        bool ReconstructionComplete { get; set; }
    }
}
