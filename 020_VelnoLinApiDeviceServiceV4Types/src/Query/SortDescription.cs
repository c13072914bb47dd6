/*
 * Pairs a field with a direction; a new instance holds CreationDate and Ascending.
 */
namespace VelnoLin.Api.DeviceService.V4.Types.Query
{
    public sealed class SortDescription
    {
        public SortByField SortByField { get; set; }
        public SortDirection SortDirection { get; set; }
    }
}
