/*
 * Declares enumerations of integer codes; several end with a NO_PRESEL member and a LAST member
 * whose value is one past the highest option before it.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_IMAGE_TYPE
    {
        P2K_IMAGE_TYPE_NONE = 0,
        P2K_IMAGE_TYPE_RELEASED = 1,
        P2K_IMAGE_TYPE_RESCUE = 2
    }

    /// <summary>
    /// LAST is 4, which equals the number of members before it, because the values run from 0 to 3
    /// without gaps.
    /// </summary>
    public enum P2K_JAW_SIZE
    {
        P2K_JAW_SIZE_LARGE = 0,
        P2K_JAW_SIZE_NORMAL = 1,
        P2K_JAW_SIZE_SMALL = 2,
        P2K_JAW_SIZE_NO_PRESEL = 3,
        P2K_JAW_SIZE_LAST = 4
    }

    public enum P2K_JAW_SHAPE
    {
        P2K_JAW_SHAPE_NORMAL = 0,
        P2K_JAW_SHAPE_U = 1,
        P2K_JAW_SHAPE_V = 2,
        P2K_JAW_SHAPE_NO_PRESEL = 3,
        P2K_JAW_SHAPE_LAST = 4
    }

    /// <summary>
    /// LAST is 6, which is one past NO_PRESEL (5).
    /// </summary>
    public enum P2K_JAW_REGION
    {
        P2K_JAW_REGION_ALL = 0,
        P2K_JAW_REGION_BOTTOM = 1,
        P2K_JAW_REGION_LEFT = 2,
        P2K_JAW_REGION_RIGHT = 3,
        P2K_JAW_REGION_TOP = 4,
        P2K_JAW_REGION_NO_PRESEL = 5,
        P2K_JAW_REGION_LAST = 6
    }

    /// <summary>
    /// This enum has no LAST member, and NO_PRESEL (2) is its highest value.
    /// </summary>
    public enum P2K_KV_INCREASE
    {
        P2K_KV_INCREASE_DISABLE = 0,
        P2K_KV_INCREASE_ENABLE = 1,
        P2K_KV_INCREASE_NO_PRESEL = 2
    }

    /// <summary>
    /// Each binning code writes its factor twice as two digits, so 2X2 is 22. LAST is 89, one above
    /// 8X8, and is not a count of members.
    /// </summary>
    public enum P2K_PIXEL_BINNING
    {
        P2K_PIXEL_BINNING_1X1 = 11,
        P2K_PIXEL_BINNING_2X2 = 22,
        P2K_PIXEL_BINNING_3X3 = 33,
        P2K_PIXEL_BINNING_4X4 = 44,
        P2K_PIXEL_BINNING_5X5 = 55,
        P2K_PIXEL_BINNING_6X6 = 66,
        P2K_PIXEL_BINNING_7X7 = 77,
        P2K_PIXEL_BINNING_8X8 = 88,
        P2K_PIXEL_BINNING_LAST = 89
    }

    public enum P2K_FILTER_TYPE
    {
        P2K_FILTER_TYPE_NONE = 0,
        P2K_COLL_FILTER_ID_PAN_CEPH_EMPTY = 1,
        P2K_COLL_FILTER_ID_3D = 2,
        P2K_COLL_FILTER_ID_AK = 3,
        P2K_COLL_FILTER_ID_AJAT_ADJ1 = 4,
        P2K_COLL_FILTER_ID_AJAT_ADJ2 = 5,
        P2K_COLL_FILTER_ID_AJAT_ADJ3 = 6,
        P2K_COLL_FILTER_ID_AJAT_ADJ4 = 7,
        P2K_FILTER_TYPE_LAST = 8
    }
}
