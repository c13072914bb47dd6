/*
 * SortDescription pairs a sort field with a direction. QualityCheckQuery gathers optional filters,
 * paging and sorting, each of them nullable so it can be left unset.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public struct SortDescription
    {
        public SortByField SortByField { get; set; }

        public SortDirection SortDirection { get; set; }
    }

    public sealed class QualityCheckQuery
    {
        public Guid? DeviceGuid { get; set; }

        public Guid? HardwareSetGuid { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? Interval { get; set; }

        public int? PageSize { get; set; }

        public int? PageOffset { get; set; }

        /// <summary>
        /// A nullable struct, so no sort can be expressed as null.
        /// </summary>
        public SortDescription? SortDescription { get; set; }

        public Guid? StandardGuid { get; set; }

        public QualityCheckType? QualityCheckType { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IncludeDeleted { get; set; }
    }
}
