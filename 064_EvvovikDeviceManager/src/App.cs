/*
 * Boots the WPF application on Prism with a DryIoc container and allows only one running instance.
 * Main claims the single-instance key, logs system information and runs App. OnStartup parses the
 * arguments, may show the splash screen and then lets Prism build the container, where
 * RegisterRequiredTypes and RegisterTypes add the app's services before CreateShell and
 * OnInitialized run. SignalExternalCommandLineArgs takes a new argument list, passes it to the
 * startup manager and brings the window forward. Errors go to the container's dialog service when
 * it can be resolved, and otherwise to a plain MessageBox, after which the process exits with code
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using CommonServiceLocator;
using DryIoc;
using Microsoft.Extensions.Configuration;
using NLog;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;
using Prism.Regions.Behaviors;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.Internal.Interactivity;
using Evvovik.DeviceManager.API.Internal.Startup;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.IO;
using Evvovik.DeviceManager.Configuration;
using Evvovik.DeviceManager.Logging;
using Evvovik.DeviceManager.Modularity;
using Evvovik.DeviceManager.RegionBehaviours;
using Evvovik.DeviceManager.Shell;
using Evvovik.DeviceManager.SingleInstance;
using Evvovik.DeviceManager.Startup;
using Evvovik.DeviceManager.UiBehaviour;

namespace Evvovik.DeviceManager
{
    public partial class App : PrismApplication, ISingleInstance
    {
        /// <summary>
        /// Key under which SingleInstance decides whether this process is the first instance.
        /// </summary>
        private const string Unique = "Evvovik.DeviceManager_2498D382-157C-4B53-BDF4-10A858DE3EDA";

        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static so that Main's catch block can close it even when App never finished
        /// constructing. It is shown in OnStartup and closed in OnInitialized or on a fatal error.
        /// </summary>
        private static readonly SplashScreen SplashScreen = new SplashScreen("Resources/SplashScreen.png");
        /// <summary>
        /// Static so that the finally block in Main can remove the notify icon. It is created in
        /// the constructor, before RegisterTypes hands the same object to the container as
        /// ITrayIconNotification.
        /// </summary>
        private static DevManTrayIcon _trayIcon;
        /// <summary>
        /// Set in OnStartup before base.OnStartup, because Prism builds the container inside that
        /// call and RegisterTypes registers this instance.
        /// </summary>
        private StartupArguments _startupArgs;

        [STAThread]
        public static void Main()
        {
            try
            {
                // Only the first instance runs the application; otherwise Main falls through to
                // finally and the process ends without showing any UI.
                if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
                {
                    SystemInfoLogger.LogStartupInformation(Logger);
                    var application = new App();
                    application.Run();
                }
            }
            catch (Exception ex)
            {
                // The splash may still be up if startup failed before OnInitialized closed it.
                SplashScreen.Close(TimeSpan.Zero);
                Logger.Error("Exception in application Main routine. Application will be closed.");

                // Dialog service may not be available at this point, so we need to fall back to default Windows implementation
                HandleExceptionFallback(ex);
                // Force non zero exit code
                Environment.Exit(1);
            }
            finally
            {
                // Runs both on normal exit and after errors, so no stale icon stays in the
                // notification area and the single-instance claim is released.
                _trayIcon?.RemoveNotifyIcon();
                SingleInstance<App>.Cleanup();
            }
        }

        /// <summary>
        /// Used wherever the dialog service cannot be reached. If the box is shown, the process
        /// exits with code 1 once it is dismissed; if showing it throws, the failure is only logged
        /// and the caller carries on.
        /// </summary>
        private static void HandleExceptionFallback(Exception ex)
        {
            try
            {
                string template = DeviceManager.Properties.Resources.ErrorEncounteredMessage;
                string caption = DeviceManager.Properties.Resources.Error;

                MessageBox.Show($"{template}: {ex.Message}", caption, MessageBoxButton.OK, MessageBoxImage.Error);

                // Force non zero exit code
                Environment.Exit(1);
            }
            catch (Exception deepEx)
            {
                Logger.Fatal($"Unable to show default error dialog: {deepEx.Message}\n{deepEx.StackTrace}");
            }
        }

        public App()
        {
            // Marking the exception handled keeps the dispatcher running, so a UI error shows a
            // dialog instead of ending the app, unless HandleException falls back to the
            // MessageBox path, which exits.
            DispatcherUnhandledException += (_, args) =>
            {
                HandleException(args.Exception);

                args.Handled = true;
            };

            InitializeComponent();
            _trayIcon = new DevManTrayIcon();

            // Lets AssemblyResolveHelper answer assembly load requests that the runtime cannot
            // satisfy on its own.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHelper.GetInstance().OnAssemblyResolve;
        }

        private void HandleException(Exception ex)
        {
            Logger.Error(ex.Message + "\n" + ex.StackTrace);

            // Container is null until Prism creates it inside base.OnStartup, so early errors
            // cannot use the dialog service.
            if (Container == null)
            {
                HandleExceptionFallback(ex);
                return;
            }

            try
            {
                IDialogService dialogService = Container.Resolve<IDialogService>();

                if (dialogService != null)
                {
                    dialogService.ShowErrorDialog(DeviceManager.Properties.Resources.ErrorEncounteredMessage ?? "", ex.Message);
                }
                else
                {
                    HandleExceptionFallback(ex);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unable to resolve dialog service: " + e.Message);
                HandleExceptionFallback(ex);
            }
        }

        /// <summary>
        /// Expects args to hold the executable path as its first entry; an empty list makes
        /// RemoveAt throw. Returning true reports the arguments as consumed.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            Logger.Info("Start of a new application instance detected. Did shut it down and will now continue execution.");

            // remove first entry which is the application itself
            args.RemoveAt(0);

            // StartupArguments is registered as a single instance, so replacing Args here changes
            // what the startup manager reads in Start.
            Container.Resolve<StartupArguments>().Args = args;
            Container.Resolve<IStartupManager>().Start();

            if (MainWindow?.WindowState == WindowState.Minimized)
                MainWindow.WindowState = WindowState.Normal;

            MainWindow?.Show();
            MainWindow?.Activate();

            // The window is now visible, so the background-start tray icon is no longer needed.
            _trayIcon?.RemoveNotifyIcon();

            // signal that command line args were processed by the instance discussed here
            return true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            _startupArgs = new StartupArguments(e.Args);
            // A background start skips the splash; OnInitialized then shows the tray icon instead
            // of the main window.
            if (!_startupArgs.IsBackgroundStart())
                SplashScreen.Show(false);

            // Caps concurrent connections per host at five for HTTP clients built on
            // ServicePointManager.
            ServicePointManager.DefaultConnectionLimit = 5;

            // Installs the app-wide TextBox and Button class handlers once, before the shell is
            // built.
            UiEventManager.HookupEvents();

            base.OnStartup(e);
        }

        protected override Rules CreateContainerRules() {
            // The last-registered factory wins, so a later registration of a service replaces an
            // earlier one. Unregistered concrete types such as Shell resolve automatically, and
            // transient disposables can be registered without DryIoc throwing.
            return Rules.Default.WithFactorySelector(Rules.SelectLastRegisteredFactory()).WithAutoConcreteTypeResolution().WithoutThrowOnRegisteringDisposableTransient();
        }
        protected override void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory regionBehaviors)
        {
            // These are added before base, so their keys are already taken when the base call adds
            // Prism's behaviors with AddIfMissing.
            regionBehaviors.AddIfMissing("RegionLifetimeBehaviour", typeof(RegionLifetimeBehaviour));
            regionBehaviors.AddIfMissing("RegionNavigationAwareBehaviour", typeof(RegionNavigationAwareBehaviour));
            regionBehaviors.AddIfMissing("RegionHostedInTabControlAwareBehavior", typeof(RegionHostedInTabControlAwareBehavior));
            regionBehaviors.AddIfMissing("RegionManagerAwareBehavior", typeof(RegionManagerAwareBehavior));

            base.ConfigureDefaultRegionBehaviors(regionBehaviors);
        }

        protected override IModuleCatalog CreateModuleCatalog() {
            var assemblyDirectory = IOUtil.GetAssemblyDirectory(Assembly.GetEntryAssembly());

            // Modules are discovered in a modules folder beside the entry assembly; for example,
            // C:\App\DevMan.exe gives C:\App\modules.
            var directoryModuleCatalog = new CustomModuleCatalog()
                                               {
                                                   ModulePath = Path.Combine(assemblyDirectory, "modules")
                                               };
            return directoryModuleCatalog;
        }

        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            // Base registrations come first, so the custom loader and module initializer below
            // replace Prism's defaults under the last-registered-factory rule.
            base.RegisterRequiredTypes(containerRegistry);

            containerRegistry.RegisterSingleton<IRegionNavigationContentLoader, ScopedRegionNavigationContentLoader>();
            // Prism's own logging goes through the app's logger factory under the name
            // PrismLibrary.
            containerRegistry.RegisterInstance(typeof(ILoggerFacade), new LoggerFactory().GetLogger("PrismLibrary"));
            containerRegistry.RegisterSingleton<IModuleInitializer, CustomModuleInitializer>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // allow modules to resolve general application services
            containerRegistry.Register<Evvovik.DeviceManager.API.V1.Common.Logging.ILoggerFactory, LoggerFactory>();
            containerRegistry.Register(typeof(ILogger<>), typeof(LoggerAdapter<>));
            // These singletons are shared with modules, so every module sees the same container
            // wrapper, event aggregator and settings service.
            containerRegistry.RegisterSingleton<IIoCContainer, IoCContainer>();
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<ISettingsService, SettingsService>();
            // This is the same object as the static _trayIcon, so warnings raised by modules drive
            // the icon that Main later removes.
            containerRegistry.RegisterInstance<ITrayIconNotification>(_trayIcon);

            containerRegistry.RegisterInstance(_startupArgs);
            containerRegistry.RegisterInstance<Evvovik.DeviceManager.API.V1.Common.Configuration.IConfiguration>(GetConfiguration());
        }

        protected override Window CreateShell()
        {
            // The UI culture is chosen before the shell is resolved, so the shell's resources load
            // in that language.
            var localizationManager = new LocalizationManager();
            localizationManager.SetDefaultUiCulture();

            // ServiceLocator is backed by the container, and auto concrete type resolution
            // supplies Shell without an explicit registration.
            return ServiceLocator.Current.GetInstance<Shell.Shell>();
        }

#pragma warning disable CS0672 // Member overrides obsolete member
        protected override void InitializeModules()
#pragma warning restore CS0672 // Member overrides obsolete member
        {
            Container.Resolve<IModuleManager>().Run();
        }

        protected override void OnInitialized()
        {
            // Expects the workspace region to exist by now, so the shell must already have been
            // created and attached.
            Container.Resolve<IRegionManager>().Regions[RegionNames.WorkspaceRegion].Behaviors.Add("RegionMarginBehaviour", new RegionMarginBehaviour());

            // The cast relies on RegisterRequiredTypes having registered CustomModuleInitializer
            // as the singleton IModuleInitializer.
            var moduleInitializer = (CustomModuleInitializer) Container.Resolve<IModuleInitializer>();
            moduleInitializer.OnInitialized();

            // In a background start the window stays hidden and only the tray icon appears;
            // SetStartupFinished then lets a pending open request from the icon take effect.
            if (Container.Resolve<StartupArguments>().IsBackgroundStart())
            {
                _trayIcon.Show();
                _trayIcon.SetStartupFinished();
            }
            else
            {
                // Prism's base implementation shows the shell window, and the splash closes right
                // after it.
                base.OnInitialized();
                SplashScreen.Close(TimeSpan.Zero);
            }

            // Runs after the window or the tray icon is in place, in both start modes.
            moduleInitializer.Run();
        }

        private static ConfigurationWrapper GetConfiguration()
        {
            // A missing appsettings.json yields an empty configuration instead of an error, and
            // reloadOnChange watches the file for later edits.
            var builder = new ConfigurationBuilder().AddJsonFile("appsettings.json", optional: true, reloadOnChange: true);
            var config = builder.Build();

            return new ConfigurationWrapper(config);
        }
    }
}
