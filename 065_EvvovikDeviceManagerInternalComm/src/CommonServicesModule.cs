using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.WebView;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Browser;
using Evvovik.DeviceManager.Internal.CommonServicesModule.DeviceManagement;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Navigation;
using Evvovik.DeviceManager.Internal.CommonServicesModule.PluginServices;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Settings;
using Evvovik.DeviceManager.Internal.CommonServicesModule.WebView;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Workflow;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule
{
    /// <summary>
    /// Registers the services every other module uses. Services that hold state (journals,
    /// registrar, application state, overlay and notification state) are singletons.
    /// </summary>
    [Module(ModuleName = "CommonServicesModule")]
    [FrameworkModule]
    public class CommonServicesModule : IModule
    {
        public void RegisterTypes(IIoCContainer container)
        {
            // Navigation: one journal shared by every scoped navigation service and the back handler.
            container.RegisterSingleton<IWorkflowJournal, WorkflowJournal>();
            container.RegisterSingleton<ISubWorkflowJournal, SubWorkflowJournal>();
            container.RegisterSingleton<NavigationJournal, NavigationJournal>();
            container.RegisterSingleton<IGlobalNavigationJournal, BackwardNavigationHandler>();
            container.RegisterSingleton<IScopedNavigationService, ScopedNavigationService>();
            container.RegisterSingleton<INavigationService, NavigationService>();

            // Workflow
            container.RegisterSingleton<WorkflowStepRetriever, WorkflowStepRetriever>();
            container.RegisterSingleton<IWorkflowManager, WorkflowManager>();
            container.RegisterSingleton<ISubWorkflowManager, SubWorkflowManager>();

            // Interactivity
            container.RegisterSingleton<IDialogService, DialogService>();
            container.RegisterSingleton<IOverlayService, OverlayService>();
            container.RegisterSingleton<INotificationService, NotificationService>();
            container.Register<IFolderBrowserService, FolderBrowserService>();
            container.RegisterTypeForNavigation<DefaultDialog>(DefaultDialogKeys.VIEW_KEY);

            // Devices and plugins: one registrar behind both interfaces.
            container.RegisterSingleton<DeviceRegistrar, DeviceRegistrar>();
            container.RegisterMapping<IDeviceRegistrar, DeviceRegistrar>();
            container.RegisterMapping<IDeviceRegistrarInternal, DeviceRegistrar>();
            container.Register<IPluginRegistrar, PluginRegistrar>();
            container.RegisterSingleton<IApplicationState, ApplicationState>();
            container.RegisterSingleton<IChangeManager, ChangeManager>();
            container.Register<IPrintService, PrintService>();

            // Settings: new settings views for every settings overlay.
            container.Register<ISettingsModuleProvider, SettingsModuleProvider>();

            // Web view: the options are shared by the service, the bound object and the request handler.
            container.RegisterSingleton<BrowserHostControlOptions, BrowserHostControlOptions>();
            container.RegisterSingleton<IWebViewService, WebViewService>();
            container.RegisterTypeForNavigation<BrowserHostControl>();
        }

        public void OnInitialized(IIoCContainer container)
        {
        }

        public void Run(IIoCContainer container)
        {
        }
    }
}
