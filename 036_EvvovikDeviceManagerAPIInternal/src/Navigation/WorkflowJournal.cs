using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Keeps the workflow steps in the order they were activated. Activating a step that is already
    /// in the history goes back to it and forgets the steps after it.
    /// </summary>
    public class WorkflowJournal : IWorkflowJournal
    {
        private readonly List<IWorkflowStep> _steps = new List<IWorkflowStep>();

        public event CancelEventHandler WorkflowStepTerminating;

        public event Action<IWorkflowStep> WorkflowStepTerminated;

        public event Action<IWorkflowStep> ActiveWorkflowStepChanged;

        public bool ActivateStep(IWorkflowStep workflowStep)
        {
            return ActivateStep(workflowStep, workflowStep.Perform);
        }

        /// <summary>
        /// Ends the active step (its handlers may cancel) and runs perform for the new one; returns
        /// false when the active step cannot end.
        /// </summary>
        public bool ActivateStep(IWorkflowStep workflowStep, Action perform)
        {
            if (workflowStep == null)
                throw new ArgumentNullException(nameof(workflowStep));

            if (!CanActivateStep(workflowStep))
                return false;

            var activeStep = GetActiveStep();
            if (activeStep != null)
            {
                var terminating = new CancelEventArgs();
                WorkflowStepTerminating?.Invoke(activeStep, terminating);
                if (terminating.Cancel)
                    return false;

                activeStep.OnTerminated();
                WorkflowStepTerminated?.Invoke(activeStep);
            }

            var index = _steps.IndexOf(workflowStep);
            if (index >= 0)
                _steps.RemoveRange(index, _steps.Count - index);
            _steps.Add(workflowStep);

            perform();

            ActiveWorkflowStepChanged?.Invoke(workflowStep);
            return true;
        }

        public bool CanActivateStep(IWorkflowStep workflowStep)
        {
            var activeStep = GetActiveStep();
            return workflowStep != null && (activeStep == null || activeStep.CanTerminate());
        }

        public IWorkflowStep GetActiveStep()
        {
            return _steps.LastOrDefault();
        }

        public IEnumerable<IWorkflowStep> GetAllSteps()
        {
            return _steps.ToList();
        }

        public IWorkflowStep GetPreviousStep()
        {
            return _steps.Count > 1 ? _steps[_steps.Count - 2] : null;
        }

        public bool CanGoBack()
        {
            return GetPreviousStep() != null && CanActivateStep(GetPreviousStep());
        }

        public bool GoBack()
        {
            var previousStep = GetPreviousStep();
            return previousStep != null && ActivateStep(previousStep);
        }
    }
}
