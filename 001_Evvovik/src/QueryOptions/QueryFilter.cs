/*
 * Gathers optional query criteria into one object; nullable members stay null when unset, so an
 * omitted criterion can be told apart from a given value.
 */
using System;
using VelnoLin.Api.DeviceService.V4.Types.Query;
using Sorting;

namespace QueryOptions
{
    public sealed class QueryFilter
    {
        public Guid? OwnerId { get; set; }

        public Guid? ParentId { get; set; }

        public DateTime? CreatedAfter { get; set; }

        public DateTime? CreatedBefore { get; set; }

        public int? PageIndex { get; set; }

        public int? PageSize { get; set; }

        public int? MaxResults { get; set; }

        /// <summary>
        /// SortOrder is a class, so this is null until assigned.
        /// </summary>
        public SortOrder SortOrder { get; set; }

        public Guid? TargetId { get; set; }

        public QualityCheckType? QualityCheck { get; set; }

        /// <summary>
        /// Unlike the other members, this is not nullable and defaults to false.
        /// </summary>
        public bool IncludeHidden { get; set; }
    }
}
