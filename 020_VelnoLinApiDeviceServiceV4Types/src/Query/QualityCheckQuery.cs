/*
 * Describes a filtered, paged and sorted query over quality checks. Every filter and paging field
 * is nullable, so null can mark a value as not given, while IncludeDeleted defaults to false.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types.Query
{
    public sealed class QualityCheckQuery
    {
        public Guid? DeviceGuid { get; set; }
        public Guid? HardwareSetGuid { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? Interval { get; set; }
        public int? PageSize { get; set; }
        public int? PageOffset { get; set; }
        public SortDescription SortDescription { get; set; }
        public Guid? StandardGuid { get; set; }
        public QualityCheckType? QualityCheckType { get; set; }
        public bool IncludeDeleted { get; set; }
    }
}
