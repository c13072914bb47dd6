/*
 * Via generator and result kinds; Unknown is 0 in both, which is the default.
 */
namespace Evvovik.Acquisition.Common.Defines.Via
{
  public enum ViaGenerators
  {
    Unknown,
    AutoPan_Bundle
  }

  public enum ViaResultTypes
  {
    Unknown,
    VolumeComplementaryJson
  }
}
