/*
 * Lists result kinds; Unknown comes first, so an unset field reads as Unknown.
 */
namespace Evvovik.Acquisition.Common.Defines.Via
{
    public enum ViaResultTypes
    {
        Unknown,
        VolumeComplementaryJson
    }
}
