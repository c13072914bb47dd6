/*
 * Holds only a report identifier, which defaults to Guid.Empty.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{

    /// <summary>
    /// 
    /// </summary>
    public class ReportData
    {
        public Guid ReportId { get; set; }
    }
}
