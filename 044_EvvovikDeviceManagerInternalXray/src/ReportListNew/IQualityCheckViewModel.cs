/*
 * Describes a quality-check row: device location and name, hardware set, creation date, comment,
 * optional interval, standard, summary and sort order, all read-only except the settable IsEnabled
 * flag.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using System;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public interface IQualityCheckViewModel
    {
        int SortOrder { get; }
        string DeviceLocation { get; }
        string DeviceName { get; }
        string HardwareSetName { get; }
        DateTime CreationDate { get; }
        string Comment { get; }
        int? Interval { get; }
        bool IsEnabled { get; set; }
        bool IsAcceptanceTest { get; }
        string QualityCheckStandard { get; }
        QualityCheckSummary QualityCheckSummary { get; }
    }
}
