/*
 * Handles the check-constancy-tests command that the auto-run entry passes. If CheckOnSystemStart
 * is off, the application shuts down. Otherwise it waits until the connection reports Connected,
 * loads the constancy test groups, and shows an in-app warning and a tray warning when any group
 * is due. When nothing is due, it shuts down unless the main window was visible or has been
 * activated, as tracked by _windowOpenedOnce. A background start therefore exits on its own, while
 * a window the user opened stays open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Evvovik.DeviceManager.API.Internal.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.Connection;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.Startup
{
    internal class ConstancyTestDueCheckStartupCommand : IStartupCommand
    {
        private readonly ISidexisConnection _sidexisConnection;
        private readonly ConstancyTestEntryPointGroupCreator _constancyTestEntryPointGroupCreator;
        private readonly IWorkflowManager _workflowManager;
        private readonly ITrayIconNotification _trayIconNotification;
        private readonly INotificationService _notificationService;
        private readonly ISettingsService _settingsService;
        private readonly ILogger<ConstancyTestDueCheckStartupCommand> _logger;
        /// <summary>
        /// Set once the main window has been visible or activated. IsApplicationOpen reads it to
        /// decide whether an empty result may shut the application down.
        /// </summary>
        private bool _windowOpenedOnce;

        public string Command { get; set; } = "check-constancy-tests";

        public ConstancyTestDueCheckStartupCommand(ISidexisConnection sidexisConnection,
            ConstancyTestEntryPointGroupCreator constancyTestEntryPointGroupCreator,
            IWorkflowManager workflowManager,
            ITrayIconNotification trayIconNotification,
            INotificationService notificationService,
            ISettingsService settingsService,
            ILogger<ConstancyTestDueCheckStartupCommand> logger)
        {
            _sidexisConnection = sidexisConnection;
            _constancyTestEntryPointGroupCreator = constancyTestEntryPointGroupCreator;
            _workflowManager = workflowManager;
            _trayIconNotification = trayIconNotification;
            _notificationService = notificationService;
            _settingsService = settingsService;
            _logger = logger;
            // The handler is subscribed before visibility is checked: a window already visible at
            // construction is counted here, and one shown later is counted by the Activated
            // handler.
            Application.Current.Activated += MainWindowOnActivated;
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.Visibility == Visibility.Visible)
            {
                _windowOpenedOnce = true;
            }
        }

        private void MainWindowOnActivated(object sender, System.EventArgs e)
        {
            _windowOpenedOnce = true;
            // Unsubscribes after the first activation because the flag never returns to false.
            Application.Current.Activated -= MainWindowOnActivated;
        }

        public void OnStartup(IEnumerable<string> args)
        {
            var intervalSettings = _settingsService.LoadSettings<ConstancyIntervalSettings>();
            if (!intervalSettings.CheckOnSystemStart)
            {
                Application.Current.Shutdown();
                return;
            }

            // If the connection is already up, the check runs at once; otherwise it is deferred to
            // the first state change that reaches Connected.
            if (_sidexisConnection.CurrentState == ConnectionState.Connected)
            {
                CheckConstancyTests();
            }
            else
            {
                _sidexisConnection.StateChanged += SidexisConnectionOnStateChanged;
            }
        }

        private void SidexisConnectionOnStateChanged(StateChange stateChange)
        {
            if (stateChange.NewState == ConnectionState.Connected)
            {
                CheckConstancyTests();

                // The handler detaches itself after the first Connected state, so later reconnects
                // do not repeat the check.
                _sidexisConnection.StateChanged -= SidexisConnectionOnStateChanged;
            }
        }

        private async Task CheckConstancyTests()
        {
            _logger.Info("Checking overdue constancy tests...");
            
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // GetConstancyTests resumes off the UI thread (ConfigureAwait(false)) and returns an
            // empty list on any exception, and an empty list counts as nothing due.
            var devices = await GetConstancyTests();
            _logger.Debug("Retrieved {count} devices in {elapsed}ms", devices.Count, sw.ElapsedMilliseconds);
            
            // Switches back to the UI dispatcher before showing notifications or calling Shutdown
            // on the Application.
            await Application.Current.Dispatcher.SwitchToUi();
            
            if (devices.Any(it => it.IsDue))
            {
                _logger.Info("Found overdue constancy tests. Showing notification");
                ShowNotification();
            }
            else if (IsApplicationOpen())
            {
                _logger.Info("No overdue constancy tests found. Doing nothing.");
            }
            else
            {
                _logger.Info("No overdue constancy tests found. Shutting down.");
                Application.Current.Shutdown();
            }
        }

        private async Task<IList<ConstancyTestEntryPointGroup>> GetConstancyTests()
        {
            try
            {
                return await _constancyTestEntryPointGroupCreator.MapOwsDeviceToDeviceModel().ConfigureAwait(false);
            }
            catch (System.Exception e)
            {
                _logger.Error("Could not get constancy tests", e);
                return new List<ConstancyTestEntryPointGroup>();
            }
        }

        public void ShowNotification() 
        {
            _notificationService.ShowWarning(res.OverdueConstancyTestsText, GoToConstancyTestOverview);
            // Both warnings take GoToConstancyTestOverview as their action, so acting on either
            // one leads to the same screen.
            _trayIconNotification.ShowWarning(10000, res.OverdueConstancyTestsTitle, res.OverdueConstancyTestsText, GoToConstancyTestOverview);
        }

        private void GoToConstancyTestOverview()
        {
            // Unwinds the workflow history until CanGoBack is false, so the overview starts from
            // the root no matter where the user was.
            while (_workflowManager.CanGoBack())
            {
                _workflowManager.GoBack();
            }
            
            _workflowManager.PerformWorkflowStep<ConstancyTestOverviewStep>();
        }

        private bool IsApplicationOpen() 
        {
            return _windowOpenedOnce;
        }
    }
}
