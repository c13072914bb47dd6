namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Pixel binning as RecordingBeginV2.Image.PixelBinning carries it; Pbm000 is unbinned (1x1).
    /// </summary>
    public static class PixelBinningMode
    {
        public const P2K_EO_FCTID_TYPE Pbm000 = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_1X1;
    }
}
