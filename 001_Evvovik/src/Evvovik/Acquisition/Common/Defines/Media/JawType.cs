// ReSharper disable once CheckNamespace

namespace Evvovik.Acquisition.Common.Defines.Media
{
  /// <summary>
  /// Three sizes each for shapes N, U and V; UNKNOWN is 0, so default(JawType) is UNKNOWN.
  /// </summary>
  public enum JawType
  {
    UNKNOWN,
    SHAPE_N_SMALL,
    SHAPE_N_MEDIUM,
    SHAPE_N_LARGE,
    SHAPE_U_SMALL,
    SHAPE_U_MEDIUM,
    SHAPE_U_LARGE,
    SHAPE_V_SMALL,
    SHAPE_V_MEDIUM,
    SHAPE_V_LARGE,
  }
}
