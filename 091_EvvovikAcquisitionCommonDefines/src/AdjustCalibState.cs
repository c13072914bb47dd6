/*
 * Adjustment calibration state: unsupported, missing or available, numbered 0 to 2.
 */
namespace Evvovik.Acquisition.Common.Defines
{
  public enum AdjustCalibState
  {
    NOT_SUPPORTED = 0,
    MISSING = 1,
    AVAILABLE = 2,
  }
}
