/*
 * Sort order that goes with SortByField in GetQualityChecksAsync queries.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
