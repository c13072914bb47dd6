/*
 * Runs a selected device action as a workflow step. Perform(input) takes its title and icon from
 * the model, logs, executes the action, and then remembers the model so the parameterless Perform
 * can run it again. Leaving the step depends on the change manager, and OnTerminated forgets the
 * model, so CanPerform() is false until a new model is performed.
 */
using System.Windows;
using Prism.Regions;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps
{
    /// <summary>
    /// Represents a workflow step that executes a service action.
    /// Implements the <see cref="IWorkflowStep" /> and <see cref="IWorkflowStep{TInput}" /> interfaces.
    /// </summary>
    public class ServiceExecutionStep : IWorkflowStep<DeviceActionModel>
    {
        private readonly IChangeManager _changeManager;
        private readonly ILogger _log;

        /// <summary>
        /// Stays null until the first Perform(input) has completed, and becomes null again after
        /// OnTerminated.
        /// </summary>
        private DeviceActionModel _deviceActionModel = null!;

        /// <summary>
        /// Gets or sets the title of the object.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; } = Properties.Resources.ServiceExecutionTitle;

        /// <inheritdoc />
        public ServiceExecutionStep(IChangeManager changeManager, ILoggerFactory loggerFactory)
        {
            _changeManager = changeManager;
            _log = loggerFactory.GetLogger(GetType());
        }

        /// <inheritdoc />
        public string? IconResourceKey { get; private set; }

        /// <inheritdoc />
        public bool CanTerminate()
        {
            // Leaving the step is allowed only when the change manager agrees.
            return _changeManager.IsOkayToLeave();
        }

        /// <inheritdoc />
        public bool CanPerform()
        {
            // True only after a model has been performed and before OnTerminated clears it.
            return _deviceActionModel != null;
        }

        /// <inheritdoc />
        public void Perform()
        {
            if (_deviceActionModel == null)
            {
                return;
            }

            Perform(_deviceActionModel);
        }

        /// <inheritdoc />
        public void OnTerminated()
        {
            _deviceActionModel = null;
        }

        /// <inheritdoc />
        public bool CanPerform(DeviceActionModel input)
        {
            // Accepts every model without inspecting it.
            return true;
        }

        /// <inheritdoc />
        public void Perform(DeviceActionModel input)
        {
            Title = input.DisplayName;
            IconResourceKey = input.IconResourceKey;
            _log.Info("Executing action IDeviceAction '" + input.DisplayName + "'");
            input.DeviceActionExecute();

            // The model is stored only after the action returns, so if DeviceActionExecute throws,
            // the previously remembered model stays in place.
            _deviceActionModel = input;
        }
    }
}
