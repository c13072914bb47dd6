/*
 * Sort key for IQualityCheckReportService.GetQualityChecksAsync, where CreationDate is the only
 * member.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public enum SortByField
    {
        CreationDate,
    }
}
