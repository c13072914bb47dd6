/*
 * Picks the report kind, with the values set explicitly to zero and one.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public enum ReportDataType
    {
        Report = 0,
        ReportResult = 1
    }
}
