/*
 * Volume output format; values are implicit, so inserting a member renumbers every later one.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum VolumeFormat
    {
        Default, 
        Raw, 
        BitDepth_12, 
        BitDepth_16,
        SIRONAV1,
        Simplan,
        ThirtyTwoBit,
        ReconImageOnly,
        SIRONAV2
    }
}
