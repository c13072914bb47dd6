namespace Evvovik.DataProcessing.Plugins.FBPRCU
{
    /// <summary>
    /// Values for IVolume.SetComplete: a value above zero marks a finished volume (as DetectionAndCorrection reads it).
    /// </summary>
    public static class EVOLUME_STATUS
    {
        public const int EVOLUME_ERROR = 0;
        public const int EVOLUME_READY = 1;
    }
}
