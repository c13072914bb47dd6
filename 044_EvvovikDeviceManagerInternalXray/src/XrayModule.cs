/*
 * Module entry point for the X-ray features, declaring dependencies on CoreModule and
 * XrayServices. RegisterTypes wires into the container the four workflow steps, the navigable
 * views, the two quality assurance main categories, three startup commands and two settings views.
 * Run first asks for connection settings when none exist. It then brings the per-user auto-run
 * entry in line with the CheckOnSystemStart setting.
 */
using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList;
using Evvovik.DeviceManager.Internal.XrayModule.ReportListNew;
using Evvovik.DeviceManager.Internal.XrayModule.Settings;
using Evvovik.DeviceManager.Internal.XrayModule.ShowReport;
using Evvovik.DeviceManager.Internal.XrayModule.Startup;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;

namespace Evvovik.DeviceManager.Internal.XrayModule
{
    [FrameworkModule]
    [ModuleDependency("CoreModule")]
    [ModuleDependency("XrayServices")]
    public class XrayModule : IModule
    {
        private readonly IDialogService _dialogService;

        public XrayModule(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public void RegisterTypes(IIoCContainer container)
        {
            container.RegisterWorkflowType<ConstancyTestOverviewStep>();
            container.RegisterWorkflowType<ReportListStep>();
            container.RegisterWorkflowType<ConstancyTestStep>();
            container.RegisterWorkflowType<ShowReportStep>();

            container.RegisterTypeForNavigation<ConstancyTestsOverview.ConstancyTestsOverview>();
            // Both report list views are registered because ReportListStep picks one at run time
            // from the NewReportList setting.
            container.RegisterTypeForNavigation<ReportListNew.ReportListView>();
            container.RegisterTypeForNavigation<ReportList.ReportListView>();
            container.RegisterTypeForNavigation<ShowReportView>();
            container.RegisterTypeForNavigation<ReportTabItem>();
            container.RegisterTypeForNavigation<ImageEditorTabItem>();

            container.RegisterMainCategory<MainCategories.ConstancyTestsCategory>();
            container.RegisterMainCategory<MainCategories.QualityCheckReportsCategory>();

            container.RegisterStartupCommand<ReportListStartupCommand>();
            container.RegisterStartupCommand<ConstancyTestStartupCommand>();
            // Its constructor uses Application.Current, hooking Activated and reading MainWindow,
            // so creating it needs a running WPF Application.
            container.RegisterStartupCommand<ConstancyTestDueCheckStartupCommand>();

            container.RegisterSettingsView<QualityCheckSettingsView>();
            container.RegisterSettingsView<SidexisConnectionView>();
        }

        public void OnInitialized(IIoCContainer container)
        {
        }

        public void Run(IIoCContainer ioCContainer)
        {
            var settingsService = ioCContainer.Resolve<ISettingsService>();
            var constancyTestCheckAutoStart = ioCContainer.Resolve<ConstancyTestCheckAutoStart>();

            // Runs before the interval settings are read, so a missing connection configuration is
            // requested through a dialog first.
            CheckSidexisConnectionSettings(settingsService);

            var intervalSettings = settingsService.LoadSettings<ConstancyIntervalSettings>();
            // Re-evaluated on each Run, so turning CheckOnSystemStart off removes the auto-run
            // entry and turning it on writes the entry again.
            if (intervalSettings.CheckOnSystemStart)
            {
                constancyTestCheckAutoStart.Register();
            }
            else
            {
                constancyTestCheckAutoStart.DeRegister();
            }
        }

        private void CheckSidexisConnectionSettings(ISettingsService settingsService)
        {
            var sidexisSettings = settingsService.LoadSettings<SidexisSettings>();
            // A null result and an empty one are treated alike, and either shows the standalone
            // connection dialog.
            if (sidexisSettings == null || sidexisSettings.IsEmpty())
            {
                _dialogService.ShowDialog<SidexisConnectionViewStandalone>();
            }
        }
    }
}
