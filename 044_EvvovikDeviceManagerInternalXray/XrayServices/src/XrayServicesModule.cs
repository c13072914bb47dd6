using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.Internal.Sidexis;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Xray.Connection;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.SiteInfo;
using Evvovik.DeviceManager.Internal.XrayServicesModule.QualityChecks;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ReportExport;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ReportService;
using Evvovik.DeviceManager.Internal.XrayServicesModule.Settings;
using Evvovik.DeviceManager.Internal.XrayServicesModule.Sidexis;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule
{
    /// <summary>
    /// Registers the X-ray services whose work is local. The services that talk to the Device Service and
    /// App Services over HTTP (IQualityCheckReportService, IQualityCheckDeviceService, IMetadataService,
    /// IGlobalConfigurationService, ISidexisNetworkDeviceService, IUserManagementService) are not registered here.
    /// </summary>
    [Module(ModuleName = "XrayServices")]
    [FrameworkModule]
    public class XrayServicesModule : IModule
    {
        public void RegisterTypes(IIoCContainer container)
        {
            // ConstancyIntervalSettingsProvider takes the concrete registrar type, so it is
            // registered as itself and the interface is mapped onto that registration.
            container.RegisterSingleton<QualityCheckStandardRegistrar, QualityCheckStandardRegistrar>();
            container.RegisterMapping<IQualityCheckStandardRegistrar, QualityCheckStandardRegistrar>();
            container.RegisterSingleton<IOwsDeviceIconManager, OwsDeviceIconManager>();
            // Not a singleton. The provider keeps no state and loads the settings on every call,
            // so the singleton service can hold one instance.
            container.Register<IConstancyIntervalSettingsProvider, ConstancyIntervalSettingsProvider>();
            container.RegisterSingleton<IConstancyIntervalSettingsService, ConstancyIntervalSettingsService>();

            container.Register<IPdfCreator, PdfCreator>();
            container.Register<IQualityCheckPdfCreator, QualityCheckPdfCreator>();
            container.Register<IQualityCheckDataLoader, QualityCheckDataLoader>();
            // The cache is a singleton so its content outlives a single export.
            container.RegisterSingleton<ISiteInformationCache, SiteInformationCache>();
            // Not a singleton. TargetPath is a settable property, so each resolve gets its own
            // path.
            container.Register<IQualityCheckExporter, QualityCheckExporter>();

            container.RegisterSingleton<ISidexisAdapter, SidexisAdapter>();
            // Run resolves the concrete type to call Start, and the interface is mapped onto the
            // same registration.
            container.RegisterSingleton<SidexisConnection, SidexisConnection>();
            container.RegisterMapping<ISidexisConnection, SidexisConnection>();
        }

        public void OnInitialized(IIoCContainer container)
        {
        }

        /// <summary>
        /// Starts watching the configured Sidexis server, so that the modules that wait for a connection
        /// get the StateChanged event.
        /// </summary>
        public void Run(IIoCContainer container)
        {
            // Start subscribes to settings changes and runs the first check at once.
            container.Resolve<SidexisConnection>().Start();
        }
    }
}
