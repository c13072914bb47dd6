/*
 * Holds one member, CreationDate, which is also its default value.
 */
namespace VelnoLin.Api.DeviceService.V4.Types.Query
{
    public enum SortByField
    {
        CreationDate
    }
}
