/*
 * Lists the three states of an export: Exporting while it runs, then Success or Failed.
 */
using System.Windows;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools;
using Evvovik.DeviceManager.Common.Tools.Extensions;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.API.V1.Xray.Reporting;
using Evvovik.DeviceManager.Internal.XrayModule.DataSourceModelCreator;
using Evvovik.DeviceManager.Internal.XrayServicesModule.Velnolin;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ReportExport;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ReportService;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportExport
{
    /// <summary>
    /// No explicit values are given, so Exporting is 0, Success 1 and Failed 2, and
    /// default(ExportStatus) is Exporting.
    /// </summary>
    public enum ExportStatus { Exporting, Success, Failed }
}
