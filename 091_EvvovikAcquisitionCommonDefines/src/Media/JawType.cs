/*
 * Jaw shape classes: UNKNOWN is zero, then N, U and V, each small, medium, large.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum JawType
    {
        UNKNOWN = 0,
        SHAPE_N_SMALL,
        SHAPE_N_MEDIUM,
        SHAPE_N_LARGE,
        SHAPE_U_SMALL,
        SHAPE_U_MEDIUM,
        SHAPE_U_LARGE,
        SHAPE_V_SMALL,
        SHAPE_V_MEDIUM,
        SHAPE_V_LARGE
    }
}
