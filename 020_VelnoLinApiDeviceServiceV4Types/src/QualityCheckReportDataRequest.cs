/*
 * Asks for one report kind of one quality check, with the kind chosen by ReportDataType.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class QualityCheckReportDataRequest
    {
        public Guid QualityCheckGuid { get; set; }
        public ReportDataType ReportDataType { get; set; }
    }
}
