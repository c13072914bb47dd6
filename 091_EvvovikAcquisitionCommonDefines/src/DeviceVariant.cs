/*
 * Device variants with implicit values: NONE is 0, then 1 to 3.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DeviceVariant
    {
        NONE, OP_XG_3, OP_XG_5, OP_XG3D_READY
    }
}
