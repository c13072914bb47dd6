namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Controlles WorkflowSteps and allows to go back.
    /// </summary>
    public interface IWorkflowJournal
    {
        /// <summary>
        /// Notifies all subscribers about the workflow step terminating.
        /// </summary>
        event CancelEventHandler WorkflowStepTerminating;

        /// <summary>
        /// Notifies all subscribers about the workflow step termination.
        /// </summary>
        event Action<IWorkflowStep> WorkflowStepTerminated;

        /// <summary>
        /// Notifies all subscribers about the workflow step change.
        /// </summary>
        event Action<IWorkflowStep> ActiveWorkflowStepChanged;

        /// <summary>
        /// Acitivates the given workflow step by performing it.
        /// </summary>
        /// <param name="workflowStep">the workflow holding step, payload and the step title</param>
        /// <returns>was the perform successful</returns>
        bool ActivateStep(IWorkflowStep workflowStep);

        /// <summary>
        /// Acitivates the given workflow step by performing it.
        /// </summary>
        /// <param name="workflowStep">the workflow holding step, payload and the step title</param>
        /// <param name="perform">the step execution</param>
        /// <returns>was the perform successful</returns>
        /// <remarks>Avoids a second perform, if step was already performed by</remarks>
        bool ActivateStep(IWorkflowStep workflowStep, Action perform);

        /// <summary>
        /// Checks step performable without activating or performing the step.
        /// </summary>
        /// <param name="workflowStep">the step to check</param>
        /// <returns>is step performable</returns>
        bool CanActivateStep(IWorkflowStep workflowStep);

        /// <summary>
        /// Gets the active workflow step or null if none.
        /// </summary>
        /// <returns>the active workflow step</returns>
        IWorkflowStep GetActiveStep();

        /// <summary>
        /// Returns the steps recorded in the journal; together with GetPreviousStep it determines
        /// what GoBack can return to.
        /// </summary>
        IEnumerable<IWorkflowStep> GetAllSteps();

        /// <summary>
        /// Gets the previous workflow step or null if none.
        /// <returns>the previous workflow step</returns>
        /// </summary>
        IWorkflowStep GetPreviousStep();

        /// <summary>
        /// Checks go back possible, but issues no go back to the previous workflow step.
        /// </summary>
        /// <returns>is go back op possible</returns>
        bool CanGoBack();

        /// <summary>
        /// Goes back to the previous workflow step.
        /// </summary>
        /// <returns>true return is GoBack was successful, false otherwise</returns>
        /// <remarks>
        /// If GoBack functionality is not possible because of no available workflow step in journal,
        /// we return false.If current step is not allowed to GoBack (CanTerminate() == false),
        /// true is returned, but the step will not change.
        /// </remarks>
        bool GoBack();
    }
}
