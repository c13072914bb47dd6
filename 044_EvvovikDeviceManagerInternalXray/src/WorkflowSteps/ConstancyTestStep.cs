/*
 * Workflow step for running a constancy test on one sensor. The input overload Perform(sensor)
 * opens the sensor's acceptance quality check and stores the sensor. The parameterless Perform and
 * CanPerform then replay the step with that same sensor. Leaving the step is gated by the change
 * manager, and on termination the current device is closed.
 */
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps
{
    public class ConstancyTestStep : IWorkflowStep<ConstancyTestSensorViewModel>
    {
        private readonly IChangeManager _changeManager;
        private readonly IApplicationState _applicationState;
        private ConstancyTestSensorViewModel _sensor;

        public ConstancyTestStep(IChangeManager changeManager, IApplicationState applicationState)
        {
            _applicationState = applicationState;
            _changeManager = changeManager;
        }

        public string IconResourceKey { get; } = "DevMan_IconConstancyTest";
        public string Title { get; set; } = res.ConstancyTest;

        public bool CanTerminate()
        {
            return _changeManager.IsOkayToLeave();
        }

        public bool CanPerform()
        {
            return CanPerform(_sensor);
        }

        public void Perform()
        {
            Perform(_sensor);
        }

        public void OnTerminated()
        {
            _applicationState.CloseCurrentDevice(false);
        }

        public bool CanPerform(ConstancyTestSensorViewModel sensor)
        {
            return true;
        }

        public void Perform(ConstancyTestSensorViewModel sensor)
        {
            var info = sensor.AcceptanceQualityCheck;
            sensor.OnClick(info);
            // The sensor is saved only after OnClick returns, so if OnClick throws, the previously
            // stored sensor is kept.
            _sensor = sensor;
        }
    }
}
