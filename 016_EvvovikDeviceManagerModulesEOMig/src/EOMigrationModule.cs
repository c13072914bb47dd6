/*
 * Wires the extraoral migration module into the host's container. RegisterTypes maps the
 * migration, report, data-fetching and logging interfaces to their implementations, and also
 * registers the status view, a startup command and a device action. OnInitialized logs this
 * assembly's name and version. It then merges ModuleResourceDictionary.xaml from this assembly
 * into the application-wide resources, which needs a running WPF Application.Current. Run resolves
 * MigrationChecker through the container, so it relies on the registrations made in RegisterTypes
 * already being in place.
 */
using System;
using System.Reflection;
using System.Windows;

using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Device;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Startup;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule
{
  /// <summary>
  ///   Module is initialized by prism framework. Registration of the view for navigation and implementation is done.
  /// </summary>
  public class EOMigrationModule : IModule
  {
    /// <summary>
    /// Used only for informational messages in OnInitialized and Run.
    /// </summary>
    private readonly ILogger<EOMigrationModule> _logger;

    public EOMigrationModule(ILogger<EOMigrationModule> logger)
    {
      _logger = logger;
    }

    /// <inheritdoc />
    public void RegisterTypes(IIoCContainer ioCContainer)
    {
      // Makes MigrationStatusView reachable through the navigation service rather than only as a
      // plain resolved type.
      ioCContainer.RegisterTypeForNavigation<MigrationStatusView>();
      // Each interface is bound to one implementation, so whatever the container builds, such as
      // MigrationChecker in Run, gets these classes for its interface dependencies.
      ioCContainer.Register<IDeviceMigration, DeviceMigration>();
      ioCContainer.Register<IHardwareSetMigration, HardwareSetMigration>();
      ioCContainer.Register<IAcceptanceQualityCheckMigration, AcceptanceQualityCheckMigration>();
      ioCContainer.Register<IConstancyQualityCheckMigration, ConstancyQualityCheckMigration>();
      ioCContainer.Register<IReportCreator, ReportCreator>();
      ioCContainer.Register<IReportMigration, ReportMigration>();
      ioCContainer.Register<IQualityCheckDataFetcher, QualityCheckDataFetcher>();
      ioCContainer.Register<IDatabaseMigration, DatabaseMigration>();

      // The type name is qualified with Migrators.Report, naming exactly which PdfSharpPdfCreator
      // fills IPdfCreator.
      ioCContainer.Register<IPdfCreator, Migrators.Report.PdfSharpPdfCreator>();
      ioCContainer.Register<IDeviceDataFetcher, DeviceDataFetcher>();
      ioCContainer.Register<IDataBaseDataFetcher, DataBaseDataFetcher>();
      // Unlike the surrounding Register calls, this uses RegisterSingleton, so every consumer that
      // resolves the guard receives the same instance.
      ioCContainer.RegisterSingleton<QualityCheckStandardCreationGuard, QualityCheckStandardCreationGuard>();
      // The concrete class is registered against itself, so consumers depend on
      // DataBaseMigrationPipeline directly rather than through an interface.
      ioCContainer.Register<DataBaseMigrationPipeline, DataBaseMigrationPipeline>();
      ioCContainer.Register<IMigrationLogger, MigrationLogger>();
      
      // Register the Startup Command
      ioCContainer.RegisterStartupCommand<MigrationStartupCommand>();
      // Registered through the host's device action mechanism, separately from the startup command
      // above.
      ioCContainer.RegisterDeviceAction<MigrationDeviceAction>();
    }

    /// <inheritdoc />
    public void OnInitialized(IIoCContainer ioCContainer)
    {
      _logger.Info("Initializing Extraoral Migration Module...");

      // Print info which assembly is entered with which version
      var executingAssembly = Assembly.GetExecutingAssembly();
      _logger.Info("***************************************************************************************");
      // GetExecutingAssembly gives the assembly holding this module's code, so the logged name and
      // version are the module's own, not the host application's.
      _logger.Info("    Module Name: {0} Version: {1}", executingAssembly.GetName().Name,
        executingAssembly.GetName().Version);
      _logger.Info("***************************************************************************************");

      // Add xaml resources for this module
      Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
      {
        Source = new Uri(
          "pack://application:,,,/Evvovik.DeviceManager.Modules.EO.MigrationModule;component/ModuleResourceDictionary.xaml")
      });
    }

    /// <summary>
    ///   Resolves the migration checker.
    /// </summary>
    /// <param name="ioCContainer">The Container, given by the startup manager</param>
    public void Run(IIoCContainer ioCContainer)
    {
      // The resolved MigrationChecker is held only in a local variable and is not kept after Run
      // returns.
      _logger.Info("Run method called for Extraoral Migration Module...");

      // This is where the checker is resolved
      var migrationChecker = ioCContainer.Resolve<MigrationChecker>();

      _logger.Info("Finished Run for Extraoral Migration Module.");
    }
  }
}
