using System;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Interface for a sub workflow journal.
    /// </summary>
    public interface ISubWorkflowJournal
    {
        /// <summary>
        /// Gets or sets the active step.
        /// </summary>
        ISubWorkflowStep ActiveStep { get; set; }

        /// <summary>
        /// Event raised when a step has changed.
        /// </summary>
        event Action<ISubWorkflowStep> ActiveStepChanged;

        /// <summary>
        /// Event raised when the step collection has changed.
        /// </summary>
        event EventHandler<StepCollectionChangedEventArgs> StepCollectionChanged;

        /// <summary>
        /// Event raised when an active journal step is about to change.
        /// </summary>
        event EventHandler<ActiveSubWorkflowChangingEventArgs> ActiveStepChanging;

        /// <summary>
        /// Adds a new step.
        /// </summary>
        /// <param name="step">The new step.</param>
        void AddStep(ISubWorkflowStep step);

        /// <summary>
        /// Removes a step from the journal without doing anything else.
        /// </summary>
        /// <param name="step">The step.</param>
        void RemoveStep(ISubWorkflowStep step);

        /// <summary>
        /// Tries to activate a step.
        /// </summary>
        /// <param name="step">The step that shall be activated. If this step isn't part of the journal, perform is not executed.</param>
        /// <returns><c>true</c> if the step has been activated, <c>false</c> otherwise</returns>
        bool ActivateStep(ISubWorkflowStep step);

        /// <summary>
        /// Tries to activate a step.
        /// </summary>
        /// <param name="step">The step that shall be activated. If this step isn't part of the journal, perform is not executed.</param>
        /// <param name="perform">A callback that is executed after the validation has succeeded.</param>
        /// <returns><c>true</c> if the step has been activated, <c>false</c> otherwise</returns>
        bool ActivateStep(ISubWorkflowStep step, Action perform);

        /// <summary>
        /// Checks if a specific step can be activated, without actually changing the step.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <returns><c>true</c> if the substep can be activated, <c>false</c> otherwise.</returns>
        bool CanActivateStep(ISubWorkflowStep step);

        /// <summary>
        /// Goes back a step.
        /// </summary>
        /// <returns><c>true</c> if going back was successful, <c>false</c> otherwise</returns>
        bool GoBack();

        /// <summary>
        /// Checks whether going back is possible.
        /// </summary>
        /// <returns><c>true</c> if going back is possible, <c>false</c> otherwise</returns>
        bool CanGoBack();

        /// <summary>
        /// Clears the journal.
        /// </summary>
        void Clear();

        /// <summary>
        /// Checks whether clearing the journal is possible.
        /// </summary>
        /// <returns><c>true</c> if the journal can be cleared, <c>false</c> otherwise.</returns>
        bool CanClear();
    }
}
