/*
 * Bit-depth and float formats, numbered implicitly from BIT_8 at 0 to FLOAT_FORMAT at 5.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
  public enum SIMFormat
  {
    BIT_8,
    BIT_12,
    BIT_16,
    BIT_32,
    HALF_FLOAT,
    FLOAT_FORMAT
  }

}
