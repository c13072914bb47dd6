/*
 * Lists generator kinds; Unknown comes first, so it is zero and the enum's default.
 */
namespace Evvovik.Acquisition.Common.Defines.Via
{
    public enum ViaGenerators
    {
        Unknown,
        AutoPan_Bundle
    }
}
