using System;

namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    /// <summary>
    /// Describes an workflow step.
    /// </summary>
    public interface IWorkflowStep
    {
        /// <summary>
        /// Title shown for the step, for example in navigation or a step header.
        /// </summary>
        String Title { get; }

        /// <summary>
        /// Resource key of the icon shown for the step.
        /// </summary>
        string IconResourceKey { get; }

        /// <summary>
        /// Checks whether the WorkflowStep can be exited.
        /// </summary>
        bool CanTerminate();

        /// <summary>
        /// Checks whether the step can be performed without a payload.
        /// </summary>
        bool CanPerform();

        /// <summary>
        /// Performs the step without a payload.
        /// </summary>
        void Perform();

        /// <summary>
        /// Called after the step has been left, once CanTerminate allowed it.
        /// </summary>
        void OnTerminated();
    }

    /// <summary>
    /// Describes an workflow step.
    /// </summary>
    /// <typeparam name="TPayload">Payload to disply an workflow step.</typeparam>
    public interface IWorkflowStep<in TPayload> : IWorkflowStep
    {
        /// <summary>
        /// Payload-specific check; used by the payload overload of
        /// IWorkflowManager.PerformWorkflowStep.
        /// </summary>
        bool CanPerform(TPayload input);

        /// <summary>
        /// Performs the step with the given payload. The contravariant TPayload lets a step
        /// accepting a base type stand in where a derived payload type is expected.
        /// </summary>
        void Perform(TPayload input);
    }
}
