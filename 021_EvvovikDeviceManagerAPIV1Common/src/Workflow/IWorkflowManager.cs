namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    /// <summary>
    /// Provides a mechanism to find the different workflow steps registered in devicemanger
    /// </summary>
    public interface IWorkflowManager
    {
        /// <summary>
        /// Performs the given workflow step performs
        /// </summary>
        /// <typeparam name="TStep">Type of the workflow step that should be performed</typeparam>
        void PerformWorkflowStep<TStep>() where TStep : IWorkflowStep;

        /// <summary>
        /// Performs the given workflow step performs
        /// </summary>
        /// <param name="stepType">Type of the workflow step that should be performed</param>
        void PerformWorkflowStep(System.Type stepType);

        /// <summary>
        /// Performs the given workflow step performs with a payload
        /// </summary>
        /// <typeparam name="TStep">Type of the workflow step that should be performed</typeparam>
        /// <typeparam name="TPayload">Type of the payload</typeparam>
        /// <param name="payload">Payload for the workflow step</param>
        void PerformWorkflowStep<TStep, TPayload>(TPayload payload) where TStep : IWorkflowStep<TPayload>;

        /// <summary>
        /// Go back to the previous workflow step.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Checks go back possible.
        /// </summary>
        /// <returns>whether go back is possible</returns>
        bool CanGoBack();
    }
}
