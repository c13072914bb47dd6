/*
 * Runs workflow steps through a journal that tracks the active and previous steps. Each public
 * entry point looks the step up in the retriever, wraps its CanPerform and Perform as delegates
 * and hands them to DoPerformWorkflowStep. That method refuses to re-run the active step or a step
 * that cannot perform, and otherwise lets the journal activate it. Unregistered steps surface as
 * the retriever's InvalidOperationException.
 */
using System;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Workflow
{
    internal class WorkflowManager : IWorkflowManager
    {
        private readonly ILogger _log;
        private readonly IWorkflowJournal _workflowJournal;
        private readonly WorkflowStepRetriever _workflowStepRetriever;

        public WorkflowManager(
            ILogger<WorkflowManager> logger,
            IWorkflowJournal workflowJournal,
            WorkflowStepRetriever workflowStepRetriever)
        {
            _workflowJournal = workflowJournal;
            _workflowStepRetriever = workflowStepRetriever;
            _log = logger;
        }

        public void PerformWorkflowStep<TStep>()
            where TStep : IWorkflowStep
        {
            var step = _workflowStepRetriever.Get<TStep>();
            DoPerformWorkflowStep(step, step.CanPerform, step.Perform);
        }

        public void PerformWorkflowStep(Type stepType)
        {
            var step = _workflowStepRetriever.Get(stepType);
            DoPerformWorkflowStep(step, step.CanPerform, step.Perform);
        }

        public void PerformWorkflowStep<TStep, TPayload>(TPayload payload)
            where TStep : IWorkflowStep<TPayload>
        {
            var step = _workflowStepRetriever.Get<TStep>();
            // Both lambdas capture the payload, so the check and the action see the same value the
            // caller passed.
            DoPerformWorkflowStep(step, () => step.CanPerform(payload), () => step.Perform(payload));
        }

        public void GoBack()
        {
            if (CanGoBack())
            {
                _log.Debug("Trying to get workflow step from workflow journal");
                // Going back re-runs the previous step through the same checks. If that step is
                // already active or its CanPerform fails, nothing changes.
                var previousStep = _workflowJournal.GetPreviousStep();
                _log.Debug(
                    $"Got previous workflow step from workflow journal: [Title: {previousStep.Title}, Type: {previousStep.GetType().FullName}]");
                DoPerformWorkflowStep(previousStep, previousStep.CanPerform, previousStep.Perform);
            }
        }

        public bool CanGoBack()
        {
            return _workflowJournal.CanGoBack();
        }

        private void DoPerformWorkflowStep<TStep>(TStep step, Func<bool> canPerform, Action perform)
            where TStep : IWorkflowStep
        {
            _log.Debug($"Trying to perform workflow step {step}");

            var activeStep = _workflowJournal.GetActiveStep();
            // Equality is the step's own Equals, so a step type that overrides it decides what
            // counts as the same step.
            if (activeStep != null && activeStep.Equals(step))
            {
                _log.Warn(
                    $"The step [Title: {step.Title}, Type: {step.GetType().FullName}] is currently active and will therefore not be performed again.");
                return;
            }

            if (!canPerform())
            {
                _log.Info($"Could not perform step [Title: {step.Title}, Type: {step.GetType().FullName}].");
                return;
            }

            _log.Info($"Activating step [Title: {step.Title}, Type: {step.GetType().FullName}]");

            // Perform is handed to the journal rather than called here, so running it is left to
            // ActivateStep.
            _workflowJournal.ActivateStep(step, perform);
        }
    }
}
