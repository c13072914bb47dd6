/*
 * Device models used by service report view models, with explicit values that are not contiguous;
 * NONE is zero and so is the enum's default. Casting an integer outside the listed values still
 * compiles and gives an unnamed value, so Enum.IsDefined is what tells a listed model from an
 * unknown number.
 */
namespace Evvovik.Acquisition.Web.Main.Areas.Service.Models.ViewModels.Reports
{
    public enum DeviceType
    {
        NONE = 0,
        GALILEOS_COMFORT_PLUS = 5,
        GALILEOS_COMFORT = 6,
        GALILEOS_COMPACT = 7,
        ORTHOPHOS_SL_2D = 16,
        ORTHOPHOS_SL_2D_CEPH = 17,
        ORTHOPHOS_SL_3D = 33,
        ORTHOPHOS_SL_3D_CEPH = 34,
        ORTHOPHOS_XG_3 = 49,
        ORTHOPHOS_XG_5 = 65,
        ORTHOPHOS_XG_5_CEPH = 66,
        ORTHOPHOS_XG_3D = 81,
        ORTHOPHOS_XG_3D_CEPH = 82,
        ORTHOPHOS_XG_3D_READY = 97,
        ORTHOPHOS_XG_3D_READY_CEPH = 98,
        ORTHOPHOS_XG_3D_READY_TSA = 99,
        ORTHOPHOS_XG_3D_UPGRADED = 113,
        OTHERS = 129,
        OTHERS_CEPH = 130,
        OTHERS_TSA = 131,
        ORTHOPHOS_S_2D = 144,
        ORTHOPHOS_S_2D_CEPH = 145,
        ORTHOPHOS_S_3D = 160,
        ORTHOPHOS_S_3D_CEPH = 161
    }
}
