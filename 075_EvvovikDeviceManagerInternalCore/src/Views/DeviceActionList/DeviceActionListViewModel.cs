/*
 * Builds the list of device actions shown for the current device and hands a chosen action to the
 * workflow. The constructor creates one display model for each built-in action type and caches it
 * by type. On each navigation to the view, the plugin registrar's expert or non-expert actions for
 * the device type are sorted by type. Each action is matched to its cached model, or mapped to a
 * new model if it is a custom action, and the bound collection is refilled. Selecting an entry
 * runs the service execution workflow step with that model, and the back command steps back
 * through the workflow manager.
 */
namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Common.Tools.Commands;
    using Common.Tools.Mvvm;
    using API.Internal;
    using API.V1.Common;
    using API.V1.Common.DeviceManagement;
    using API.V1.Common.Navigation;
    using API.V1.Common.Logging;
    using API.V1.Common.PluginServices;
    using API.V1.Common.Workflow;
    using Evvovik.DeviceManager.CoreModule.Resources.Properties;
    using WorkflowSteps;

    #endregion

    /// <summary>
    /// The captions are read from the resources once, when the class is first used, so a later
    /// culture change does not update them.
    /// </summary>
    internal static class DisplayGroups
    {
        public static string QualityAssurance = Resources.QualityAssuranceTitle;

        public static string Service = Resources.ServiceTitle;

        public static string Custom = Resources.Other;
    }

    public class DeviceActionListViewModel : BindableBase, INavigationAware
    {
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// One display model per built-in action type, filled once by CreateModels; the same
        /// instances are handed out again on every reload.
        /// </summary>
        private readonly IDictionary<DeviceActionType, DeviceActionModel> _models = new Dictionary<DeviceActionType, DeviceActionModel>();
        private readonly ILogger _log;
        private readonly IPluginRegistrar _pluginRegistrar;
        private readonly IWorkflowManager _workflowManager;

        public DeviceActionListViewModel(IApplicationState applicationState, IPluginRegistrar pluginRegistrar, IWorkflowManager workflowManager, ILoggerFactory loggerFactory)
        {
            _workflowManager = workflowManager;
            _pluginRegistrar = pluginRegistrar;
            _applicationState = applicationState;
            _log = loggerFactory.GetLogger(GetType());
            DeviceActions = new ObservableCollection<DeviceActionModel>();

            // The cache must be filled before any navigation, because ReloadDeviceActions looks
            // each action type up in it.
            CreateModels();

            SelectServiceCommand = new DelegateCommand<DeviceActionModel>(SelectService);
            BackCommand = new DelegateCommand(GoBack);
        }

        public ObservableCollection<DeviceActionModel> DeviceActions { get; set; }
        public DelegateCommand<DeviceActionModel> SelectServiceCommand { get; }
        public DelegateCommand BackCommand { get; set; }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The navigation parameter selects expert mode; when the key is absent, the non-expert
            // actions are loaded.
            if(parameters.TryGetValue("IsExpertMode", out bool result))
            {
                ReloadDeviceActions(result);
            }
            else
            {
                ReloadDeviceActions(false);
            }
            
        }

        public void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each built-in type can be registered only
        /// once.
        /// </summary>
        private void CreateModels()
        {
            // The orderId values 10 to 90 are stored on the models, but the list order itself
            // comes from sorting by DeviceActionType, not from these ids.
            _models.Add(DeviceActionType.AcceptanceTest, new DeviceActionModel(orderId: 10)
            {
                DisplayName = Resources.AcceptanceTestTitle, 
                DisplayDescription = Resources.AcceptanceTestDescription,
                DisplayGroup = DisplayGroups.QualityAssurance,
                IconResourceKey = "DevMan_IconAcceptanceTest",
                AutomationId = "DeviceAction_AcceptanceTest"
            });
            _models.Add(DeviceActionType.AdjustCalib, new DeviceActionModel(orderId: 20)
            {
                DisplayName = Resources.AdjustCalibTitle, 
                DisplayDescription = Resources.AdjustCalibDescription,
                DisplayGroup = DisplayGroups.Service,
                IconResourceKey = "DevMan_IconAdjustCalib",
                AutomationId = "DeviceAction_AdjustCalib"
            });
            _models.Add(DeviceActionType.ControlExposure, new DeviceActionModel(orderId: 30)
            {
                DisplayName = Resources.ControlExposureTitle, 
                DisplayDescription = Resources.ControlExposureDescription,
                DisplayGroup = DisplayGroups.QualityAssurance,
                IconResourceKey = "DevMan_IconControlExposure",
                AutomationId = "DeviceAction_ControlExposure"
            });
            _models.Add(DeviceActionType.FirmwareUpdate, new DeviceActionModel(orderId: 40)
            {
                DisplayName = Resources.FirmwareUpdateTitle, 
                DisplayDescription = Resources.FirmwareUpdateDescription,
                DisplayGroup = DisplayGroups.Service,
                IconResourceKey = "DevMan_IconFirmwareUpdate",
                AutomationId = "DeviceAction_FirmwareUpdate"
            });
            _models.Add(DeviceActionType.DeviceConfiguration, new DeviceActionModel(orderId: 50)
            {
                DisplayName = Resources.DeviceConfigurationTitle, 
                DisplayDescription = Resources.DeviceConfigurationDescription,
                DisplayGroup = DisplayGroups.Service,
                IconResourceKey = "DevMan_IconDeviceConfiguration",
                AutomationId = "DeviceAction_DeviceConfiguration"
            });
            _models.Add(DeviceActionType.DeviceDiagnosis, new DeviceActionModel(orderId: 60)
            {
                DisplayName = Resources.DeviceDiagnosisTitle, 
                DisplayDescription = Resources.DeviceDiagnosisDescription,
                DisplayGroup = DisplayGroups.Service,
                IconResourceKey = "DevMan_IconDeviceDiagnosis",
                AutomationId = "DeviceAction_DeviceDiagnosis"
            });
            _models.Add(DeviceActionType.DeviceStatistics, new DeviceActionModel(orderId: 70)
            {
                DisplayName = Resources.DeviceStatisticsTitle, 
                DisplayDescription = Resources.DeviceStatisticsDescription,
                DisplayGroup = DisplayGroups.Service,
                IconResourceKey = "DevMan_IconDeviceStatistics",
                AutomationId = "DeviceAction_DeviceStatistics"
            });
            // The Custom entry here is reached only when a Custom-typed action is not
            // a CustomDeviceAction; real custom actions get their own model.
            _models.Add(DeviceActionType.Custom, new DeviceActionModel(orderId: 90)
            {
                DisplayName = "<Custom Action>", 
                DisplayDescription = "This is a placeholder for a custom action of a module.",
                DisplayGroup = DisplayGroups.Service
            });
        }

        /// <summary>
        /// Logs the choice, then passes the model, including its execute delegate, as the argument
        /// of the service execution workflow step.
        /// </summary>
        private void SelectService(DeviceActionModel action)
        {
            _log.Info($"Selected {nameof(IDeviceAction)} '{action.DisplayName}'.");
            _workflowManager.PerformWorkflowStep<ServiceExecutionStep, DeviceActionModel>(action);
        }

        private void ReloadDeviceActions(bool isExpertMode)
        {
            // A current device must be set; its DeviceType decides which plugin actions apply.
            var device = _applicationState.CurrentDevice;
            var deviceActions = isExpertMode ? 
                _pluginRegistrar.GetExpertDeviceActions(device.DeviceType) : 
                _pluginRegistrar.GetNonExpertDeviceActions(device.DeviceType);
            var viewModels = CreateDeviceActionModels(deviceActions.ToList());
            // The existing collection instance is emptied and refilled rather than replaced, so
            // anything bound to DeviceActions keeps the same object.
            DeviceActions.Clear();
            DeviceActions.AddRange(viewModels);
            
        }
        
        /// <summary>
        /// Returns one model for each action, in sorted order, when the action is a
        /// CustomDeviceAction or its type has a cached built-in model; actions of any other type
        /// are dropped.
        /// </summary>
        private List<DeviceActionModel> CreateDeviceActionModels(IList<IDeviceAction> deviceServices)
        {
            // Sorting a copy leaves the caller's list in its original order.
            var sortedServices = deviceServices.ToList();
            sortedServices.Sort(new DeviceActionAscendingComparer());
            var models = new List<DeviceActionModel>(sortedServices.Count);
            foreach (var deviceAction in sortedServices)
            {
                // Each concrete CustomDeviceAction gets a model of its own, so several custom
                // actions can appear side by side instead of sharing the placeholder.
                if (deviceAction.DeviceActionType == DeviceActionType.Custom && deviceAction is CustomDeviceAction customAction)
                {
                    var model = MapToViewModel(customAction);
                    models.Add(model);
                    continue;
                }

                // Types with no cached model are skipped without logging.
                if (!_models.TryGetValue(deviceAction.DeviceActionType, out var builtInModel))
                {
                    continue;
                }

                // The cached instance is updated in place, so on each reload its delegate is
                // replaced with the current action's delegate.
                builtInModel.DeviceActionExecute = deviceAction.DeviceActionExecute;
                models.Add(builtInModel);
            }
            return models;
        }

        private DeviceActionModel MapToViewModel(CustomDeviceAction customAction)
        {
            // The 1000 offset keeps custom ids above the built-in ids 10 to 90; for example, an
            // OrderId of 5 becomes 1005. The AutomationId uses the runtime type name, so custom
            // actions of one class share an id.
            return new DeviceActionModel(orderId: 1000 + customAction.OrderId)
            {
                DisplayName = customAction.Name,
                DisplayDescription = customAction.Description,
                Tooltip = customAction.Tooltip,
                DisplayGroup = DisplayGroups.Custom,
                IconResourceKey = customAction.IconResourceKey,
                DeviceActionExecute = customAction.DeviceActionExecute,
                AutomationId = $"CustomDeviceAction_{customAction.GetType().Name}"
            };
        }

        /// <summary>
        /// Leaves the action list by stepping back in the workflow manager.
        /// </summary>
        private void GoBack()
        {
            _workflowManager.GoBack();
        }
    }
}
