namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    using System;

    /// <summary>
    ///     Defines the arguments for changes of the subworkflow step collection.
    /// </summary>
    public class StepCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="StepCollectionChangedEventArgs" /> class.
        /// </summary>
        /// <param name="subWorkflowStep">The subworkflow step to process</param>
        /// <param name="action">how to process the subworkflow step.</param>
        public StepCollectionChangedEventArgs(ISubWorkflowStep subWorkflowStep,
            WorkflowStepCollectionChangedAction action)
        {
            // The args carry no old collection state, only the single step and whether it was
            // added or removed.
            this.SubWorkflowStep = subWorkflowStep;
            this.Action = action;
        }

        /// <summary>
        ///     Gets the new <see cref="ISubWorkflowStep" />.
        /// </summary>
        public ISubWorkflowStep SubWorkflowStep { get; set; }

        /// <summary>
        ///     Gets if the change is performed by adding a new subworkflow step or removing an existing subworkflow step.
        /// </summary>
        public WorkflowStepCollectionChangedAction Action { get; set; }
    }

    /// <summary>
    ///     Defines the arguments for the <see cref="IWorkflow.ActiveSubWorkflowChanging" /> event.
    /// </summary>
    public class ActiveSubWorkflowChangingEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ActiveSubWorkflowChangingEventArgs" /> class.
        /// </summary>
        /// <param name="oldStep"><see cref="ISubWorkflowStep" /> describing the old state.</param>
        /// <param name="newStep"><see cref="ISubWorkflowStep" /> describing the new state.</param>
        public ActiveSubWorkflowChangingEventArgs(ISubWorkflowStep oldStep, ISubWorkflowStep newStep)
        {
            // Handlers may set Cancel to veto the switch; both steps are passed so a handler can
            // compare them before deciding.
            this.OldStep = oldStep;
            this.NewStep = newStep;
        }

        /// <summary>
        ///     Gets or sets, whether the change should be cancelled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        ///     Gets the old <see cref="ISubWorkflowStep" />.
        /// </summary>
        public ISubWorkflowStep OldStep { get; set; }

        /// <summary>
        ///     Gets the new <see cref="ISubWorkflowStep" />.
        /// </summary>
        public ISubWorkflowStep NewStep { get; set; }
    }
}
