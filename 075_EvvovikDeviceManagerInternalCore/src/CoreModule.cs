/*
 * Registers the core module's navigation categories, workflow steps, navigable views, startup
 * command, language settings view, service mode modal wrapper, device action and startup manager
 * in the container, and then wires up the shell. Per the doc comments, OnInitialized runs before
 * Run, and Run resolves the IStartupManager registered in RegisterTypes, so registration has to
 * happen first. OnInitialized places the menu bar, device display, phase bar and sub-phase bar
 * into their regions, installs a keyboard handler for Back, Home and Escape, and makes the
 * OpenSettingsViewEvent show the settings as an overlay. Run moves to the home step, asks for a
 * region when none is saved, and then starts the startup manager.
 */
using Prism.Regions;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.Internal.Interactivity;
using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.Internal.Startup;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.CoreModule.Components.CurrentDeviceDisplay;
using Evvovik.DeviceManager.Internal.CoreModule.Components.MenuBar;
using Evvovik.DeviceManager.Internal.CoreModule.Components.PhaseBar;
using Evvovik.DeviceManager.Internal.CoreModule.Components.ServiceModeModal;
using Evvovik.DeviceManager.Internal.CoreModule.Components.SubPhaseBar;
using Evvovik.DeviceManager.Internal.CoreModule.MainCategories;
using Evvovik.DeviceManager.Internal.CoreModule.Settings;
using Evvovik.DeviceManager.Internal.CoreModule.Priravex;
using Evvovik.DeviceManager.Internal.CoreModule.Startup;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList.RegisterDeviceModal;
using Evvovik.DeviceManager.Internal.CoreModule.Views.Home;
using Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps;
using System;
using System.Windows;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Internal.CoreModule
{
    // ============================================================================
    // CoreModule - Base for the Navigation Structure in the Shell
    // ============================================================================
    [Module(ModuleName = "CoreModule")]
    [FrameworkModule]
    [ModuleDependency("CommonServicesModule")]
    public class CoreModule : IModule
    {
        /// <summary>
        /// Used only in OnInitialized, to attach the shell views to their named regions.
        /// </summary>
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Written to only by ExecuteKeyboardCommand, which logs each key it runs or ignores.
        /// </summary>
        private readonly ILogger _log;

        //constructor of CoreModule class
        public CoreModule(ILogger<CoreModule> logger, IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _log = logger;
        }

        /// <summary>
        /// Only registers types and resolves nothing, so the order of the registrations here does
        /// not matter.
        /// </summary>
        public void RegisterTypes(IIoCContainer container)
        {
            //Register Valid MainCategories to enable navigation
            container.RegisterMainCategory<SecuredDeviceControlCenter>();
            container.RegisterMainCategory<DeviceControlCenter>();

            //Register Views to be used in the workflow
            container.RegisterWorkflowType<HomeStep>();
            container.RegisterWorkflowType<DeviceSelectionStep>();
            container.RegisterWorkflowType<ServiceSelectionStep>();
            container.RegisterWorkflowType<ServiceExecutionStep>();

            //Register all views for navigation
            container.RegisterTypeForNavigation<HomeView>();
            container.RegisterTypeForNavigation<DeviceList>();
            container.RegisterTypeForNavigation<DeviceActionList>();
            container.RegisterTypeForNavigation<SettingsMainView>();
            container.RegisterTypeForNavigation<RegisterDevicesView>();

            container.RegisterStartupCommand<DeviceListStartupCommand>();

            container.RegisterSettingsView<LanguageSettingsView>();

            //modals
            container.Register<IServiceModeModalWrapper, ServiceModeModalWrapper>();

            container.RegisterDeviceAction<PriravexDeviceAction>();

            // The service that Run resolves and starts as its last step.
            container.Register<IStartupManager, StartupManager>();
        }

        /// <summary>
        /// This method will be run BEFORE Run.
        /// </summary>
        /// <param name="container"></param>
        public void OnInitialized(IIoCContainer container)
        {
            //Register all defined views for the corresponding region
            _regionManager.RegisterViewWithRegion(RegionNames.MenubarRegion, typeof(MenuBar));
            _regionManager.RegisterViewWithRegion(RegionNames.DeviceDisplayRegion, typeof(DeviceDisplay));
            _regionManager.RegisterViewWithRegion(RegionNames.PhasebarRegion, typeof(PhaseBar));
            _regionManager.RegisterViewWithRegion(RegionNames.SubPhasebarRegion, typeof(SubPhaseBar));

            // These services are resolved once and captured by the key handler and event
            // subscription closures, so those closures use the same instances for the rest of the
            // session.
            var workflowManager = container.Resolve<IWorkflowManager>();
            var globalNavigationJournal = container.Resolve<IGlobalNavigationJournal>();
            var applicationState = container.Resolve<IApplicationState>();
            var overlayService = container.Resolve<IOverlayService>();

            RegisterKeyboardCommands(globalNavigationJournal, workflowManager, applicationState, overlayService);

            // Each time OpenSettingsViewEvent is published, SettingsMainView is shown as an
            // overlay on the UI thread. While that overlay is active, the keyboard shortcuts below
            // are ignored.
            container.Resolve<IEventAggregator>().GetEvent<OpenSettingsViewEvent>().Subscribe(
                () => overlayService.ShowOverlay<SettingsMainView>(), DevManThreadOption.UIThread, true);
        }

        /// <summary>
        /// This method will be run AFTER, initialize - the icing on the cake.
        /// </summary>
        /// <param name="container"></param>
        public void Run(IIoCContainer container)
        {
            // Home is requested first, and the region check and the startup manager follow in this
            // order.
            container.Resolve<IWorkflowManager>().PerformWorkflowStep<HomeStep>();

            var settingsService = container.Resolve<ISettingsService>();
            var dialogService = container.Resolve<IDialogService>();

            var regionSettings = settingsService.LoadSettings<RegionSettings>();
            // A null result means nothing is stored, and it is treated like saved settings that
            // lack region info. For example, a first run with no saved settings loads null and
            // shows the dialog.
            if (regionSettings == null || regionSettings.HasRegionInfo == false)
            {
                dialogService.ShowDialog<RegionSelectionView>();
            }

            // Reached whether or not the region dialog was shown.
            container.Resolve<IStartupManager>().Start();

        }

        /// <summary>
        /// The class handler fires for KeyDown on every Window instance, not only the main one.
        /// Back goes back in the global journal, Home performs HomeStep, and Escape closes the
        /// current device. Any other key, or any of these while an overlay is active, is left
        /// untouched.
        /// </summary>
        private void RegisterKeyboardCommands(IGlobalNavigationJournal globalNavigationJournal, IWorkflowManager workflowManager, IApplicationState applicationState, IOverlayService overlayService)
        {
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((sender, args) =>
            {
                if (args.Key == Key.Back && !overlayService.IsOverlayActive)
                {
                    Action action = () => globalNavigationJournal.GoBack();
                    ExecuteKeyboardCommand(action, args, overlayService);
                }
                else if (args.Key == Key.Home && !overlayService.IsOverlayActive)
                {
                    Action action = () => workflowManager.PerformWorkflowStep<HomeStep>();
                    ExecuteKeyboardCommand(action, args, overlayService);
                }
                else if (args.Key == Key.Escape && !overlayService.IsOverlayActive)
                {
                    Action action = () => applicationState.CloseCurrentDevice(true);
                    ExecuteKeyboardCommand(action, args, overlayService);
                }
            }));
        }

        /// <summary>
        /// Acts as a second gate: if there is no main window, the main window is not active (for
        /// example, another window has focus), or an overlay is active, it logs and returns without
        /// setting Handled, so the key continues to other handlers. Otherwise it runs the action
        /// and then marks the key handled, which stops the routed event from propagating further.
        /// </summary>
        private void ExecuteKeyboardCommand(Action action, KeyEventArgs keyEventArgs, IOverlayService overlayService)
        {
            if (Application.Current.MainWindow is null || !Application.Current.MainWindow.IsActive || overlayService.IsOverlayActive)
            {
                _log.Debug($"Ignored Key event <{keyEventArgs.Key}> due to modal dialog is visible");
                return;
            }

            _log.Debug($"Performing key event <{keyEventArgs.Key}>");
            action.Invoke();
            keyEventArgs.Handled = true;
        }
    }
}
