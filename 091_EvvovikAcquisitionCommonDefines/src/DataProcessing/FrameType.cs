/*
 * Frame kind with explicit values; GammaCorrected is 2, Correction 3.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum FrameType
    {
        FT_DARK = 0,
        FT_XRAY = 1,
        Correction = 3,
        GammaCorrected = 2
    }
}
