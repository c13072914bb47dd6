/*
 * Pairs the field to sort by with the sort direction.
 */
using VelnoLin.Api.DeviceService.V4.Types.Query;

namespace Sorting
{
    public sealed class SortOrder
    {
        public SortByField Field { get; set; }

        public SortDirection Direction { get; set; }
    }
}
