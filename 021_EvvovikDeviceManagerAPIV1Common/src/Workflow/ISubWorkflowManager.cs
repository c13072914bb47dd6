using System;

namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    /// <summary>
    /// Manages the steps of a sub-workflow: keeps the step collection, tracks the active step and
    /// raises events as either changes.
    /// </summary>
    public interface ISubWorkflowManager
    {
        /// <summary>
        /// Raised after ActiveStep has changed to the given step.
        /// </summary>
        event Action<ISubWorkflowStep> ActiveStepChanged;

        /// <summary>
        /// Raised when steps are added, removed or cleared; the args carry a
        /// WorkflowStepCollectionChangedAction.
        /// </summary>
        event EventHandler<StepCollectionChangedEventArgs> StepCollectionChanged;

        /// <summary>
        /// Raised before the active step changes, so subscribers can react before the switch
        /// happens.
        /// </summary>
        event EventHandler<ActiveSubWorkflowChangingEventArgs> ActiveStepChanging;

        /// <summary>
        /// Return the step what is currently performed.
        /// </summary>
        ISubWorkflowStep ActiveStep { get; }

        /// <summary>
        /// Perform a sub-workflow step.
        /// </summary>
        /// <typeparam name="TStep">the type of the step to be performed</typeparam>
        bool PerformStep<TStep>() where TStep : ISubWorkflowStep;

        /// <summary>
        /// Perform a sub-workflow step.
        /// </summary>
        /// <param name="subStep">the step to be performed</param>
        bool PerformStep(ISubWorkflowStep subStep);

        /// <summary>
        /// Checks the given step performable.
        /// </summary>
        /// <typeparam name="TStep">the type of the step to be performed</typeparam>
        bool CanPerformStep<TStep>() where TStep : ISubWorkflowStep;

        /// <summary>
        /// Check that a step can be performed
        /// </summary>
        /// <param name="subStep">The sub step that should be checked</param>
        bool CanPerformStep(ISubWorkflowStep subStep);

        /// <summary>
        /// Adds a step to sub-workflow. If step already exists, it will not added again.
        /// </summary>
        /// <typeparam name="TStep">Type of the workflow step that should be added</typeparam>
        void AddStep<TStep>() where TStep : ISubWorkflowStep;

        /// <summary>
        /// Adds a step to sub-workflow. If step already exists, it will not added again.
        /// </summary>
        /// <param name="step">Workflow step that should be added</param>
        void AddStep(ISubWorkflowStep step);

        /// <summary>
        /// Removes a step from sub-workflow. If step does not exists, it will do nothing.
        /// </summary>
        /// <typeparam name="TStep">Type of the workflow step that should be removed</typeparam>
        void RemoveStep<TStep>() where TStep : ISubWorkflowStep;

        /// <summary>
        /// Removes a step from sub-workflow. If step does not exists, it will do nothing.
        /// </summary>
        /// <param name="subWorkflowStep">Workflow step that should be removed</param>
        void RemoveStep(ISubWorkflowStep subWorkflowStep);

        /// <summary>
        /// Clear sub-workflow by removing all steps.
        /// </summary>
        void ClearSubWorkflow();
    }
}
