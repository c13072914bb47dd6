/*
 * Ascending is zero and so the default for an unset direction.
 */
namespace VelnoLin.Api.DeviceService.V4.Types.Query
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
